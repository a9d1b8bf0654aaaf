/*
 * Shows the product editor: a show/hide toggle pair, a thumbnail, the product link, an open area
 * selector and a scrolling list of attribute rows. OnOpen closes the detail and upload views and
 * fills the fixed controls from ProductModel. The rows are built later in OnShow, with a name row
 * placed before the product's own attributes. Saving checks every row, writes the edits back into
 * the model's ProductDetail and hands it to ProductControl, which closes this view only after the
 * server accepts it. Rows are disposed when events are removed, and the open area helper when the
 * view closes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using QuateDor.ZHouse.Unity.Common;
using QuateDor.ZHouse.Unity.Managers;
using Assets.QuateDor.ZHouse.Common;
using Assets.QuateDor.ZHouse.Manager;
using Assets.QuateDor.ZHouse.View.BlockList;
using Assets.QuateDor.ZHouse.View.BlockUpload;
using Assets.QuateDor.ZHouse.View.Code;
using Assets.QuateDor.ZHouse.View.ModelDetail;
using Assets.QuateDor.ZHouse.View.Tip;
using Assets.QuateDor.ZHouse.View.TilingDetail;
using Assets.QuateDor.ZHouse.View.UploadFinish;

namespace Assets.QuateDor.ZHouse.View.Product
{
    public class ProductView : ViewBase
    {
        private GameObject _content;
        private ProductModel _model;

        private InputField _inputLink;

        private ProductAttribute _nameAttr;
        /// <summary>
        /// Rows in display order; the row at index i sits at y = -60 * i.
        /// </summary>
        private List<AttributeItem> _itemList;
        private GameObject _attrParent;
        private GameObject _attrItem;
        private GameObject _brandScroll;
        private PublicArea _publicArea;

        protected override void OnOpen()
        {
            ProductControl.Model.IsActive = true;
            ViewManager.Inst.CloseView<TilingDetailView>();
            ViewManager.Inst.CloseView<UploadFinishView>();
            ViewManager.Inst.CloseView<ModelDetailView>();
            ViewManager.Inst.CloseView<BlockUploadView>();
            _content = ViewObj.transform.Find("Content").gameObject;
            _model = ProductControl.Model;
            _inputLink = GetChildComponent<InputField>(_content, "InputLink");
            Init();
        }

        private void Init()
        {
            // Only "UP" turns on the show toggle; any other status turns on the hide toggle.
            SetProductStatus(_model.ProductData.status == "UP");
            SetIcon(_model.ProductData.thumbnaiUrl);
            _inputLink.text = _model.ProductData.productLink;
            var publicObj = _content.transform.Find("Public").gameObject;
            _publicArea = new PublicArea(publicObj,_model.ProductData.modelProductOpenAreaList,_model.ProductData.isOpened);
            // When the block list is in its public mode, the open area section is dimmed to 0.3
            // alpha and takes no input.
            CanvasGroup publicCanvasGroup = publicObj.GetComponent<CanvasGroup>();
            publicCanvasGroup.alpha = BlockListControl.Model.IsPublic ? 0.3f : 1;
            publicCanvasGroup.interactable = !BlockListControl.Model.IsPublic;
            publicCanvasGroup.blocksRaycasts = !BlockListControl.Model.IsPublic;
        }

        private void SetProductStatus(bool isShow)
        {
            Toggle tglShow = GetChildComponent<Toggle>(_content, "Card/TglShow");
            Toggle tglHide = GetChildComponent<Toggle>(_content, "Card/TglHide");
            tglShow.isOn = isShow;
            tglHide.isOn = !isShow;
        }

        private string GetProductStatus()
        {
            Toggle tglShow = GetChildComponent<Toggle>(_content, "Card/TglShow");
            return tglShow.isOn ? "UP" : "DOWN";
        }

        /// <summary>
        /// 初始化属性列表
        /// </summary>
        private void InitAttrList()
        {
            // Without an attribute list no rows are built and _itemList is not created.
            if (_model.ProductData?.modelProductAttributeList == null) return;
            // The name row is made here rather than taken from the server list. It has no
            // attributeId, isFixed is 1 and Optional is false, and it goes first so SaveProduct
            // can read the name from index 0.
            _nameAttr = new ProductAttribute
            {
                attributeName = "商品名称",
                attributeValue = _model.ProductData.name,
                Optional = false,
                isFixed = 1,
            };
            List<ProductAttribute> attrList = new List<ProductAttribute> { _nameAttr };
            attrList.AddRange(_model.ProductData.modelProductAttributeList);
            _itemList = new List<AttributeItem>();
            _attrParent = _content.transform.Find("Scroll/Viewport/Content").gameObject;
            _attrItem = _attrParent.transform.Find("Item").gameObject;
            _brandScroll = _content.transform.Find("Scroll/Viewport/BrandScroll").gameObject;
            for (int i = 0; i < attrList.Count; i++)
            {
                AddAttribute(attrList[i], i);
            }
            // The height leaves one spare row of 60: seven rows give (7 + 1) * 60 = 480.
            _attrParent.SetSizeDeltaY((attrList.Count + 1) * 60);
        }

        /// <summary>
        /// Restacks the rows after a removal so no gap is left, and resizes the content to match.
        /// </summary>
        private void UpdateAttrPos()
        {
            for (int i = 0; i < _itemList.Count; i++)
            {
                _itemList[i].SetAnchoredPosY(i * -60);
            }
            _attrParent.SetSizeDeltaY((_itemList.Count + 1) * 60);
        }

        private void AddAttribute(ProductAttribute attribute, int i)
        {
            // Each row is a copy of the hidden Item template, made visible and parented without
            // keeping its world position.
            var go = Object.Instantiate(_attrItem);
            go.SetParent(_attrParent, false);
            go.SetActive(true);
            AttributeItem item;
            // The brand attribute gets a row that uses the brand scroll list; every other
            // attribute gets a plain row.
            if (!string.IsNullOrEmpty(attribute.attributeId) && AttributeId.BrandAttrId.Equals(attribute.attributeId))
            {
                item = new BrandAttrItem(go, attribute, _brandScroll);
            }
            else
            {
                item = new AttributeItem(go, attribute);
            }

            item.SetAnchoredPosY(i * -60);
            item.OnDelete = RemoveAttribute;
            _itemList.Add(item);
        }

        private void RemoveAttribute(AttributeItem item)
        {
            item.Delete();
            // Layout is redone only when the row was actually in the list.
            if (_itemList.Remove(item))
            {
                UpdateAttrPos();
            }
        }

        private void SetIcon(string path)
        {
            // The texture loads asynchronously. Nothing changes when the path is empty or the load
            // returns null, and the icon is sized through AppUtility.GetMatchSize with 260 as the
            // target.
            if (string.IsNullOrEmpty(path)) return;
            ResourceManager.LoadTexture(path, texture =>
            {
                if (texture == null) return;
                var rawImage = GetChildComponent<RawImage>(_content, "Icon");
                if (rawImage != null)
                {
                    rawImage.texture = texture;
                    rawImage.SetSizeDelta(AppUtility.GetMatchSize(new Vector2(texture.width, texture.height), 260));
                }
            });
        }

        protected override void OnRegistEvent()
        {
            var tips = _content.transform.Find("Card/Name/Tips").gameObject;
            TipsTool.AddTips(tips, "打开和关闭整个App商品信息卡片");
        }

        protected override void OnRemoveEvent()
        {
            var tips = _content.transform.Find("Card/Name/Tips").gameObject;
            TipsTool.RemoveTips(tips);
            // The rows are disposed and the list dropped, so a later InitAttrList starts from a
            // fresh list.
            if (_itemList != null)
            {
                foreach (var item in _itemList)
                {
                    item.Dispose();
                }

                _itemList = null;
            }
        }

        protected override void OnShow()
        {
            InitAttrList();
        }

        protected override void OnClose()
        {
            // The open area helper is rebuilt by Init on the next open.
            _publicArea?.Dispose();
            _publicArea = null;
            ProductControl.Model.IsActive = false;
        }

        protected override void OnClick(GameObject go)
        {
            // Buttons are told apart by their GameObject name.
            switch (go.name)
            {
                case "BtnSave":
                    SaveProduct();
                    break;
                case "BtnBack":
                    CloseView();
                    break;
                case "BtnAdd":
                    AddCustomAttr();
                    break;
            }
        }

        private void AddCustomAttr()
        {
            if (LimitCustomCount()) return;
            var attr = ProductAttribute.GetCurstomAttribute();
            // The new row goes at index _itemList.Count, just below the last row.
            AddAttribute(attr, _itemList.Count);
            _attrParent.SetSizeDeltaY((_itemList.Count + 1) * 60);
        }

        /// <summary>
        /// 限制自定义属性个数
        /// </summary>
        private bool LimitCustomCount()
        {
            // Counts the rows not marked fixed and returns true as soon as the count reaches 10.
            // So with 10 custom rows present, one more add is refused with a tip.
            var customCount = 0;
            foreach (var item in _itemList)
            {
                if (!item.Data.IsFixed)
                {
                    customCount++;
                    if (customCount >= 10)
                    {
                        ViewManager.Inst.OpenView<TipView>().InitShow("自定义属性不能超过10个");
                        return true;
                    }
                }
            }

            return false;
        }

        private void CloseView()
        {
            Close();
            // Also runs as the save callback. Without a list row to update, the block list child
            // list is requested again.
            if (_model.Item == null)
            {
                BlockListControl.Model.GetChildList(string.Empty, true);
            }
        }

        private void SaveProduct()
        {
            // The first row that reports a problem stops the save and shows its message; nothing
            // is written until every row passes.
            foreach (var attributeItem in _itemList)
            {
                string check = attributeItem.CheckValue();
                if (!string.IsNullOrEmpty(check))
                {
                    ViewManager.Inst.OpenView<TipView>().InitShow(check);
                    return;
                }
            }

            var modifyData = _model.ProductData;
            // Relies on the name row built in InitAttrList staying at index 0.
            modifyData.name = _itemList[0].Data.attributeValue;
            modifyData.productLink = _inputLink.text;
            modifyData.status = GetProductStatus();
            // The attribute list is rebuilt from the rows in display order, so deleted rows drop
            // out and custom rows are included.
            modifyData.modelProductAttributeList.Clear();
            modifyData.modelProductOpenAreaList = _publicArea.GetSelectCityList();
            modifyData.isOpened = _publicArea.IsOpened;
            foreach (var item in _itemList)
            {
                // Fixed rows without an attributeId are left out. The name row has no attributeId
                // and isFixed set to 1, and its value already went into modifyData.name.
                if (string.IsNullOrEmpty(item.Data.attributeId) && item.Data.IsFixed)
                {
                    continue;
                }

                modifyData.modelProductAttributeList.Add(item.Data);
            }

            // CloseView is passed as the callback, so the editor closes only after the server
            // replies with code 200.
            ProductControl.Inst.RequestAddOrUpdateProduct(modifyData, CloseView);
        }
    }
}
