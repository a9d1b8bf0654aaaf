/*
 * Unity view for browsing blocks or tilings. On open it binds to the shared BlockListModel, builds
 * the item list and the category menu from child objects, and starts the catalog and first
 * unfiltered list requests. Data flows one way: any change to model.DataList is pushed into
 * _blockList. Category clicks, search and delete all go through the model or the control rather
 * than touching the list directly. Closing resets the model and disposes the list.
 */
using System.Collections.Generic;
using Assets.QuateDor.ZHouse.Common;
using Assets.QuateDor.ZHouse.Server;
using Assets.QuateDor.ZHouse.View.Code;
using Assets.QuateDor.ZHouse.View.Loading;
using Assets.QuateDor.ZHouse.View.ModelDetail;
using Assets.QuateDor.ZHouse.View.MsgBox;
using Assets.QuateDor.ZHouse.View.TilingDetail;
using Assets.QuateDor.ZHouse.View.Tip;
using UnityEngine;
using UnityEngine.UI;
using QuateDor.ZHouse.Unity.Common;

namespace Assets.QuateDor.ZHouse.View.BlockList
{
    public class BlockListView : ViewBase
    {
        private BlockList _blockList;
        private BlockCategory _category;
        private InputField _input;
        private BlockListModel _model;

        protected override void OnOpen()
        {
            base.OnOpen();
            // The model must be bound before Init, which reads GetTypeName for the button and
            // placeholder labels.
            _model = BlockListControl.Model;
            Init();
            InitCatagory();
            ModelDetailControl.Inst.GetModelAtttypeDic();
            BlockServer.RequestDefualtAttributes();
        }

        private void Init()
        {
            var content = ViewObj.transform.Find("Content").gameObject;
            var obj = content.transform.Find("BlockList").gameObject;
            _blockList = new BlockList(obj);

            var catObj = content.transform.Find("BlockMenu").gameObject;
            _category = new BlockCategory(catObj);
            // The category menu starts hidden and is shown only by the menu button.
            catObj.SetActive(false);

            var btnNew = content.transform.Find("BtnNew").gameObject;
            GetChildComponent<Text>(btnNew, "Text").text = "上传" + _model.GetTypeName();

            _input = GetChildComponent<InputField>(content, "SearchInput");
            GetChildComponent<Text>(_input.gameObject, "Placeholder").text = "搜索" + _model.GetTypeName();
        }

        private void InitCatagory()
        {
            ViewManager.Inst.OpenView<LoadingView>().InitContent("初始化数据中");
            // The catalog request and the list request below run without waiting for each other.
            // The menu is filled only when the catalog callback arrives.
            _model.RequestCategory(() =>
            {
                ViewManager.Inst.CloseView<LoadingView>();
                _category.SetCatalogData(_model.CatalogList);
            });

            // The first load asks for all items and suppresses the "nothing found" tip.
            _model.GetChildList(string.Empty, false);

            var btnMenu = ViewObj.transform.Find("Content/BtnMenu").gameObject;
            btnMenu.Get<ClickListener>().OnClick = OnClickMenu;
        }

        protected override void OnRegistEvent()
        {
            base.OnRegistEvent();
            _category.OnClick += OnClickCategory;
            _model.DataList.OnChange += OnDataListChange;
            _blockList.OnDelete += OnDelete;
        }

        protected override void OnRemoveEvent()
        {
            base.OnRemoveEvent();
            _category.OnClick -= OnClickCategory;
            _model.DataList.OnChange -= OnDataListChange;
            _blockList.OnDelete -= OnDelete;
        }

        private void OnClickMenu(GameObject go)
        {
            _category.Show();
        }

        private void OnDelete(BlockItem blockItem)
        {
            BlockListControl.Inst.DeleteBlockOrTiling(blockItem, () =>
            {
                // Null-conditional because the server may answer after OnClose has disposed the
                // list and set it to null.
                _blockList?.RemoveItem(blockItem);
            });
        }

        private void OnDataListChange(List<ObjectBaseData> dataList)
        {
            // Each new data list redraws the list with MoveType.None.
            _blockList.SetBlockData(dataList, MoveType.None);
        }

        private void OnClickCategory(string code)
        {
            _category.Hide();
            // Hides the menu and reloads with the clicked code, with the empty-result tip shown.
            _model.GetChildList(code);
        }

        protected override void OnClick(GameObject go)
        {
            switch (go.name)
            {
                case "BtnNew":
                    // Passing null opens the detail view of the current type with no existing
                    // item.
                    if (BlockListControl.Model.Type == DataType.Tiling)
                    {
                        TilingDetailControl.Inst.OpenView(null);
                    }

                    if (BlockListControl.Model.Type == DataType.Block)
                    {
                        ModelDetailControl.Inst.OpenView(null);
                    }

                    break;
                case "SearchBtn":
                    // Empty search text sends no request and leaves the current list as it is.
                    if (string.IsNullOrEmpty(_input.text))
                    {
                        return;
                    }

                    BlockListControl.Inst.Search(_input.text);
                    break;
            }
        }

        protected override void OnClose()
        {
            base.OnClose();
            // Reset clears the catalog, so reopening the view does not append duplicate
            // categories.
            BlockListControl.Model.Reset();
            _blockList?.Dispose();
            _blockList = null;
        }
    }
}
