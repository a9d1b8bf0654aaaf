/*
 * Holds the block list's state and the server requests that fill it. The state is the data type
 * (block or tiling), the public flag, the loaded catalog, the observed data list and a cached
 * material list. RequestCategory appends to the catalog. GetChildList assigns DataList.Value,
 * whose change notifies the view. Reset clears only the catalog and the data list; Type, IsPublic
 * and MaterialList survive it.
 */
using System.Collections.Generic;
using Assets.QuateDor.ZHouse.Common;
using Assets.QuateDor.ZHouse.Server;
using Assets.QuateDor.ZHouse.View.Code;
using Assets.QuateDor.ZHouse.View.Loading;
using Assets.QuateDor.ZHouse.View.Tip;
using QuateDor.ZHouse.Unity.Common;

namespace Assets.QuateDor.ZHouse.View.BlockList
{
    public class BlockListModel : ModelBase
    {
        public DataType Type;
        private readonly List<FirstCategoryData> _catalogList;
        /// <summary>
        /// Assigning Value raises OnChange, which is how listing and search results reach the view.
        /// </summary>
        public Attribute<List<ObjectBaseData>> DataList;
        public List<DefualtAttribute> DefualtAttributes = new List<DefualtAttribute>();
        public bool IsPublic;

        public BlockListModel()
        {
            _catalogList = new List<FirstCategoryData>();
        }

        public bool IsBlock
        {
            get { return Type == DataType.Block; }
        }


        /// <summary>
        /// Filled once by GetMaterialList and kept across Reset, so later calls reuse it without a
        /// request.
        /// </summary>
        public List<MaterialData> MaterialList { get; private set; }

        public string GetTypeName()
        {
            if (IsBlock)
                return "模型";
            return "贴图";
        }

        public List<FirstCategoryData> CatalogList
        {
            get { return _catalogList; }
        }


        /// <summary>
        /// Clearing the catalog here matters because RequestCategory only appends. Without a Reset,
        /// a second load would duplicate the menu entries.
        /// </summary>
        public override void Reset()
        {
            _catalogList.Clear();
            DataList.SetValue(null);
        }

        /// <summary>
        /// Tilings request only catalog "1". Blocks request "1", then "2" from inside the first
        /// callback, so the catalog order is always 1 then 2. A null result is skipped but finish
        /// still runs, so the caller's loading view is always closed.
        /// </summary>
        public void RequestCategory(System.Action finish)
        {
            BlockServer.RequestCategory("1", IsBlock, (data) =>
            {
                if (data != null)
                {
                    _catalogList.Add(data);
                }

                if (!IsBlock)
                {
                    finish?.Invoke();
                    return;
                }

                BlockServer.RequestCategory("2", IsBlock, (data1) =>
                {
                    if (data1 != null)
                    {
                        _catalogList.Add(data1);
                    }

                    finish?.Invoke();
                });
            });
        }

        /// <summary>
        /// The code is passed to the server to filter the list; empty means no category. A false
        /// showTip suppresses the empty-result tip, which the view uses for its first load.
        /// </summary>
        public void GetChildList(string code = "", bool showTip = true)
        {
            ViewManager.Inst.OpenView<LoadingView>().InitContent("数据请求中");
            BlockServer.RequestChildList(IsBlock, IsPublic, (json) =>
            {
                ViewManager.Inst.CloseView<LoadingView>();
                DataList.Value = BlockServer.ParseBlockList(json, IsBlock);
                if (DataList.Value.Count == 0 && showTip)
                {
                    ViewManager.Inst.OpenView<TipView>().InitShow("抱歉，没有找到相关" + GetTypeName());
                }
            }, code);
        }


        /// <summary>
        /// On a null result a tip is shown and finish is not invoked, so callers waiting on it
        /// never proceed. A later call retries, because MaterialList is still null.
        /// </summary>
        public void GetMaterialList(System.Action finish)
        {
            if (MaterialList != null)
            {
                finish?.Invoke();
                return;
            }

            ViewManager.Inst.OpenView<LoadingView>().InitContent("请求材质数据");
            BlockServer.RequestMaterailList((data) =>
            {
                ViewManager.Inst.CloseView<LoadingView>();
                if (data == null)
                {
                    ViewManager.Inst.OpenView<TipView>().InitShow("获取材质数据失败");
                    return;
                }

                MaterialList = data;
                finish?.Invoke();
            });
        }

        /// <summary>
        /// Unlike GetMaterialList, finish is always invoked, with null after a failure tip, so the
        /// callback must handle null.
        /// </summary>
        public void GetTagList(string code, System.Action<List<TagList>> finish)
        {
            ViewManager.Inst.OpenView<LoadingView>().InitContent("请求标签数据");
            BlockServer.RequestTagList(code, (data) =>
            {
                ViewManager.Inst.CloseView<LoadingView>();
                if (data == null)
                {
                    ViewManager.Inst.OpenView<TipView>().InitShow("获取标签数据失败");
                }

                finish?.Invoke(data);
            });
        }
    }
}
