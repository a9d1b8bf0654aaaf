/*
 * Drives one tile of a block list: a prefab whose child objects are looked up by path once in the
 * constructor, filled by SetItemData from an ObjectBaseData, and hidden by Clear when that data is
 * null. The item's listing state lives in the Upper attribute. SetStatus and the publish and
 * take-down callbacks write it, and ChangeStatus redraws the status label, the arrows and the
 * delete and edit buttons from it. Icons load by key and are cached in the static SpriteDict,
 * which the owning list creates before any item sets an icon. Product buttons follow the login
 * model's permission, and deletion is handed back to the owner through OnDelete.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using QuateDor.ZHouse.Unity.Common;
using Assets.QuateDor.ZHouse.Common;
using Assets.QuateDor.ZHouse.Manager;
using Assets.QuateDor.ZHouse.Server;
using Assets.QuateDor.ZHouse.View.Code;
using Assets.QuateDor.ZHouse.View.Loading;
using Assets.QuateDor.ZHouse.View.Login;
using Assets.QuateDor.ZHouse.View.ModelDetail;
using Assets.QuateDor.ZHouse.View.MsgBox;
using Assets.QuateDor.ZHouse.View.Product;
using Assets.QuateDor.ZHouse.View.TilingDetail;
using Assets.QuateDor.ZHouse.View.Tip;

namespace Assets.QuateDor.ZHouse.View.BlockList
{
    public class BlockItem
    {
        /// <summary>
        /// Root of the tile; every child lookup in this class is a path relative to it.
        /// </summary>
        private readonly GameObject _obj;
        private ObjectBaseData _itemData;
        /// <summary>
        /// Key of the icon last requested. SetIcon and the load callback compare against it so that
        /// a stale load is dropped, and Clear resets it to empty so the next SetIcon loads again.
        /// </summary>
        private string _icon;
        private readonly Image _img;
        private readonly GameObject _btnDelete;
        private readonly GameObject _btnEdit;
        /// <summary>
        /// Shared by all items and keyed by icon string. BlockList creates it and clears it, so it
        /// is null before a BlockList is built and after its Dispose.
        /// </summary>
        public static Dictionary<string, Sprite> SpriteDict;
        private readonly GameObject _buttonGroup;
        // 上下架
        public Attribute<bool> Upper = new Attribute<bool>(false);
        /// <summary>
        /// Set by the owning list; the delete button invokes it only while the item holds data.
        /// </summary>
        public Action<BlockItem> OnDelete;
        private Text _txName;
        /// <summary>
        /// SetStatus compares status strings exactly with Equals. Any status other than these two,
        /// such as the "XJ" written by OnClickLower, counts as delisted.
        /// </summary>
        private const string Sj = "SJ"; // SJ;//上架
        private const string Dsh = "DSH"; // DSH;//待审核 不显示按钮

        private readonly GameObject _product;
        private readonly GameObject _btnAddProduct;
        private readonly GameObject _btnEditProduct;
        private readonly GameObject _btnNolimit;

        //作品状态
        private GameObject _statusObj;
        //作品审核
        private GameObject _auditObj;
        /// <summary>
        /// The two sprites for the Public marker; SetProductStatus picks one by product permission.
        /// </summary>
        private Sprite _publicSprite;
        private Sprite _pblicNorSprite;

        /// <summary>
        /// The prefab must contain every child path looked up here, or the chained GetComponent or
        /// gameObject call throws. Clear runs before AddEvent, so a new item starts hidden with an
        /// empty icon key.
        /// </summary>
        public BlockItem(GameObject go) 
        {
            _obj = go;
            _obj.SetActive(false);
            _img = _obj.transform.Find("Icon").GetComponent<Image>();
            _btnDelete = _obj.transform.Find("BtnDelete").gameObject;
            _btnEdit = _obj.transform.Find("BtnEdit").gameObject;
            _buttonGroup = _obj.transform.Find("Button").gameObject;

            _product = _obj.transform.Find("Product").gameObject;
            _btnAddProduct = _product.transform.Find("BtnAddProduct").gameObject;
            _btnEditProduct = _product.transform.Find("BtnEditProduct").gameObject;
            _btnNolimit = _obj.transform.Find("NoLimite").gameObject;

            _statusObj = _obj.transform.Find("Status").gameObject;
            _auditObj = _obj.transform.Find("Audit").gameObject;
            _txName = _obj.transform.Find("Name").GetComponent<Text>();

            _publicSprite = ResourceManager.LoadViewUI<Sprite>("BlockItem/Angle");
            _pblicNorSprite = ResourceManager.LoadViewUI<Sprite>("BlockItem/AngleNor");
            Clear();
            AddEvent();
        }

        public ObjectBaseData ItemData { get { return _itemData; } }
        /// <summary>
        /// True only for BlockBaseData; OnClickEdit treats any other non-null data as tiling data.
        /// </summary>
        public bool IsBlock { get { return _itemData is BlockBaseData; } }
        public GameObject Obj { get { return _obj; } }

        private void AddEvent()
        {
            EventListener.Get<ClickListener>(_btnEdit).OnClick += OnClickEdit;
            EventListener.Get<ClickListener>(_btnDelete).OnClick += OnClickDelete;

            var add = _buttonGroup.transform.Find("Add").gameObject;
            EventListener.Get<ClickListener>(add).OnClick += OnClickUpper;
            var remove = _buttonGroup.transform.Find("Remove").gameObject;
            EventListener.Get<ClickListener>(remove).OnClick += OnClickLower;
            // SetStatus also calls ChangeStatus directly after SetValue, so the view is redrawn
            // whether or not SetValue raises OnChange.
            Upper.OnChange += ChangeStatus;

            var click = _obj.transform.Find("Status/Click").gameObject;
            EventListener.Get<ClickListener>(click).OnClick += OnClickStatus;
            TipsTool.AddTips(_btnAddProduct, "新增商品信息");
            TipsTool.AddTips(_btnEditProduct, "编辑商品信息");
            EventListener.Get<ClickListener>(_btnAddProduct).OnClick += OnAddProduct;
            EventListener.Get<ClickListener>(_btnEditProduct).OnClick += OnEditProduct;
            EventListener.Get<ClickListener>(_btnNolimit).OnClick += OnClickHasNoproduct;
        }

        private void RemoveEvent()
        {
            TipsTool.RemoveTips(_btnAddProduct);
            TipsTool.RemoveTips(_btnEditProduct);
        }

        /// <summary>
        /// Null data hides the item. Otherwise the product group shows with permission and the
        /// NoLimite button shows without it, the action popup closes, and the name, icon and status
        /// are redrawn.
        /// </summary>
        public void SetItemData(ObjectBaseData data)
        {
            _itemData = data;
            if (_itemData == null)
            {
                Clear();
                return;
            }

            _product.SetActive(ControlBase<LoginControl, LoginModel>.Model.ProductPermission.Value);
            _btnNolimit.SetActive(!ControlBase<LoginControl, LoginModel>.Model.ProductPermission.Value);
            SetProductStatus();
            _buttonGroup.SetActive(false);
            _obj.SetActive(true);
            SetName(_itemData.name);
            SetIcon(_itemData.icon);
            SetStatus(_itemData);
        }

        /// <summary>
        /// Example: "DSH" shows Audit only and leaves Upper unchanged, "SJ" shows Status with Upper
        /// true, and "XJ" shows Status with Upper false.
        /// </summary>
        private void SetStatus(ObjectBaseData data)
        {
            if (data.status.Equals(Dsh))
            {
                _statusObj.SetActive(false);
                _auditObj.SetActive(true);
                return;
            }
            _statusObj.SetActive(true);
            _auditObj.SetActive(false);
            Upper.SetValue(data.status.Equals(Sj));
            ChangeStatus(Upper.Value);
        }

        /// <summary>
        /// Edit shows when the data already has a product and add shows otherwise. Add reads edit's
        /// activeSelf just set, so exactly one of them is active. The Public marker shows when
        /// isOpened equals 1.
        /// </summary>
        public void SetProductStatus()
        {
            if (_itemData == null)
                return;
            _btnEditProduct.SetActive(_itemData.ExistProduct);
            _btnAddProduct.SetActive(!_btnEditProduct.activeSelf);
            var publicObj = Obj.transform.Find("Public").gameObject;
            if(publicObj == null) return;
            publicObj.SetActive(_itemData.isOpened.Equals(1));
            var image = publicObj.GetComponent<Image>();
            if(image != null) image.sprite = ControlBase<LoginControl, LoginModel>.Model.ProductPermission.Value ? _publicSprite : _pblicNorSprite;
        }

        /// <summary>
        /// In the public list the code is appended in parentheses, then every whitespace character
        /// is removed. For example, name "Oak Floor" with code "A1" becomes "OakFloor(A1)".
        /// </summary>
        private void SetName(string name)
        {
            if (BlockListControl.Model.IsPublic)
            {
                name += "(" + _itemData.code + ")";
            }
            name = Regex.Replace(name, @"\s", string.Empty);
            _txName.text = name;
        }

        /// <summary>
        /// A key equal to the last one returns early and keeps the current sprite. A cached sprite
        /// is applied at once; otherwise the texture loads asynchronously and is turned into a
        /// sprite in the callback.
        /// </summary>
        private void SetIcon(string icon)
        {
            if (string.IsNullOrEmpty(icon))
            {
                _img.sprite = null;
                return;
            }
            if (_icon == icon)
                return;
            _img.sprite = null;
            _icon = icon;
            if (SpriteDict.ContainsKey(icon))
            {
                _img.sprite = SpriteDict[icon];
                _img.SetNativeSize();//设置原始大小
                return;
            }
            // Drops the result when _icon has changed since the request, so a slow load for
            // earlier data cannot overwrite the icon of data set later on this reused tile.
            Action<Texture2D> loadComplete = delegate(Texture2D texture)
            {
                if (_icon != icon || _img == null)//网络图片加载物体已经被销毁
                    return;
                if (texture == null)
                {
                    _img.sprite = null;
                    return;
                }
                // The sprite covers the whole texture with a centred pivot.
                Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5F, 0.5F));
                if (sprite == null)
                    return;
                // Cached so that other items with the same key take the synchronous path.
                SpriteDict[icon] = sprite;
                _img.sprite = sprite;
                _img.SetNativeSize();//设置原始大小
            };
            ResourceManager.LoadTexture(_icon, loadComplete);
        }

        private void Clear()
        {
            _icon = String.Empty;
            _obj.SetActive(false);
        }

        /// <summary>
        /// A listed item hides delete and edit. Colour channels are written as 0–255 and divided by
        /// 255 into the 0–1 range Color uses; for example, 243 becomes about 0.95. Arrow L shows
        /// when the item is listed and N when it is not.
        /// </summary>
        private void ChangeStatus(bool sj)
        {
            _btnDelete.SetActive(!sj);
            _btnEdit.SetActive(!sj);
            var text = _obj.transform.Find("Status/Name/Text").GetComponent<Text>();
            text.text = sj ? "上架" : "下架";
            text.color = (sj ? new Color(243, 107, 27, 255) : new Color(102, 102, 102, 255)) / 255;
            var l = _obj.transform.Find("Status/Arrow/L").gameObject;
            var n = _obj.transform.Find("Status/Arrow/N").gameObject;
            l.SetActive(sj);
            n.SetActive(!sj);
        }

        /// <summary>
        /// Removes the tips and the Upper handler and drops the data; click handlers stay attached.
        /// </summary>
        public void Dispose()
        {
            RemoveEvent();
            _itemData = null;
            Upper.OnChange -= ChangeStatus;
        }

        private void OnEditProduct(GameObject go)
        {
            //编辑作品
            ProductControl.Inst.OpenView(_itemData, false, this);
        }

        private void OnAddProduct(GameObject go)
        {
            //新增作品
            ProductControl.Inst.OpenView(_itemData, true, this);
        }

        /// <summary>
        /// Deletion itself is left to the OnDelete handler; the item only reports which tile was
        /// clicked.
        /// </summary>
        private void OnClickDelete(GameObject go)
        {
            if (_itemData == null)
                return;
            OnDelete?.Invoke(this);
        }

        /// <summary>
        /// The as-casts give null when the data is not of the target type.
        /// </summary>
        private void OnClickEdit(GameObject go)
        {
            if (_itemData == null)
                return;
            if (!IsBlock)
            {
                TilingDetailControl.Inst.OpenView(ItemData as TilingBaseData);
            }
            else
            {
                ModelDetailControl.Inst.OpenView(ItemData as BlockBaseData);
            }
        }

        /// <summary>
        /// The loading view stays open until the server callback closes it.
        /// </summary>
        private void OnClickUpper(GameObject go)
        {
            ClickHide.Inst.Trigger();
            ViewManager.Inst.OpenView<LoadingView>().InitContent("请求上架");
            BlockServer.Publish(ItemData.code, IsBlock, success =>
            {
                ViewManager.Inst.CloseView<LoadingView>();
                // In the public list a publish goes to review, so a published item is shown as
                // pending and a failed one says so; elsewhere its status becomes SJ.
                if (BlockListControl.Model.IsPublic)
                    //审核状态
                {
                    ViewManager.Inst.OpenView<TipView>().InitShow(success ? "正在审核中" : "上架失败");
                    if (!success) return;
                    ItemData.status = Dsh;
                    Upper.Value = false;
                    // Upper is set to false before SetStatus, which for "DSH" swaps the Status
                    // object for Audit.
                    SetStatus(ItemData);
                }
                else
                {
                    ViewManager.Inst.OpenView<TipView>().InitShow(success ? "上架成功" : "上架失败");
                    if (!success) return;
                    ItemData.status = Sj;
                    // The item keeps its Status object, and only the listed state changes.
                    Upper.Value = true;
                }
            });
        }

        /// <summary>
        /// On success, status "XJ" and Upper false make the item show as delisted with its delete
        /// and edit buttons back.
        /// </summary>
        private void OnClickLower(GameObject go)
        {
            ClickHide.Inst.Trigger();
            ViewManager.Inst.OpenView<LoadingView>().InitContent("请求下架");
            BlockServer.TakeDown(ItemData.code, IsBlock, success =>
            {
                ViewManager.Inst.CloseView<LoadingView>();
                ViewManager.Inst.OpenView<TipView>().InitShow(success ? "下架成功" : "下架失败");
                if (!success) return;
                ItemData.status = "XJ";
                Upper.Value = false;
            });
        }

        /// <summary>
        /// Opens the popup only when it is hidden and registers it with ClickHide, which the action
        /// handlers trigger. Only the action that changes the current state takes clicks: a listed
        /// item enables Remove, and an unlisted item enables Add; the other action is greyed.
        /// </summary>
        private void OnClickStatus(GameObject go)
        {
            if (!_buttonGroup.activeSelf)
            {
                ClickHide.Inst.AddHide(_buttonGroup);
                _buttonGroup.SetActive(true);
                var isUpper = Upper.Value;
                var add = _buttonGroup.transform.Find("Add").GetComponent<Text>();
                var remove = _buttonGroup.transform.Find("Remove").GetComponent<Text>();
                add.raycastTarget = !isUpper;
                remove.raycastTarget = isUpper;
                remove.color = (isUpper ? new Color(51, 51, 51, 255) : new Color(192, 192, 192, 255)) / 255;
                add.color = (!isUpper ? new Color(51, 51, 51, 255) : new Color(192, 192, 192, 255)) / 255;
            }
        }

        /// <summary>
        /// The permission is checked again on the server before the product view opens. The view
        /// opens in add mode when no product exists and in edit mode otherwise, and the child list
        /// is refreshed with an empty key.
        /// </summary>
        private void OnClickHasNoproduct(GameObject go)
        {
            UpdateProductState((bool bol) =>
            {
                if (bol)
                {
                    ControlBase<ProductControl, ProductModel>.Inst.OpenView(_itemData, !_itemData.ExistProduct, this);
                    ControlBase<BlockListControl, BlockListModel>.Model.GetChildList(String.Empty, true);
                }
            });
        }

        /// <summary>
        /// Checks the model-product-setup right for the current user. A missing or expired right
        /// shows a message box whose confirmation refreshes the child list, and reports false;
        /// otherwise it reports true.
        /// </summary>
        private void UpdateProductState(Action<bool> onComplete)
        {
            ControlBase<LoginControl, LoginModel>.Inst.RequestLimitInfo(AppGlobal.UserId, delegate (LimitInfoList infos)
            {
                if (infos.IsHasLimit("/zhouse/model-product-setup") == false)
                {
                    MsgBoxParam param = new MsgBoxParam("您无权编辑商品信息，可联系客服开通\r\n4000-000-000", MsgBoxType.Confirm, "确定", string.Empty); ;
                    Singleton<ViewManager>.Inst.OpenView<MsgBoxView>().Display(param, delegate ()
                    {
                        ControlBase<BlockListControl, BlockListModel>.Model.GetChildList(String.Empty, true);
                    });
                    onComplete?.Invoke(false);
                    return;
                }
                if (infos.HasOverdue("/zhouse/model-product-setup") == true)
                {
                    MsgBoxParam param = new MsgBoxParam("您的商品编辑权限已失效，可联系客服开通\r\n4000-000-000", MsgBoxType.Confirm, "确定", string.Empty); ;
                    Singleton<ViewManager>.Inst.OpenView<MsgBoxView>().Display(param, delegate ()
                    {
                        ControlBase<BlockListControl, BlockListModel>.Model.GetChildList(String.Empty, true);
                    });
                    onComplete?.Invoke(false);
                    return;
                }
                onComplete?.Invoke(true);
            });
        }
    }
}
