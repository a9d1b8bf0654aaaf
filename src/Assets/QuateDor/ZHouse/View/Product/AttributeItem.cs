/*
 * Binds one product-attribute row (name input, value input, show toggle, optional tip icon) to a
 * ProductAttribute and writes edits straight back into that object. The constructor runs Init,
 * which fills the value and placeholder, registers listeners, sets the label and the toggle state,
 * and adds an address hint for the address attribute. Custom attributes (isFixed 0) can be deleted
 * after a confirmation dialog, which hands this item to OnDelete. CheckValue validates before
 * saving, Dispose or Delete tear the row down, and subclasses replace the event wiring and value
 * handling through the virtual members.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using QuateDor.ZHouse.Unity.Common;
using Assets.QuateDor.ZHouse.Common;
using Assets.QuateDor.ZHouse.View.MsgBox;
using Assets.QuateDor.ZHouse.Manager;
using QuateDor.ZHouse;

namespace Assets.QuateDor.ZHouse.View.Product
{
    public class AttributeItem
    {
        /// <summary>
        /// 属性
        /// </summary>
        private ProductAttribute _curData;
        /// <summary>
        /// The row object this item drives; Delete destroys it.
        /// </summary>
        protected readonly GameObject _obj;
        /// <summary>
        /// 输入的值
        /// </summary>
        protected InputField _inputValue;
        /// <summary>
        /// 状态
        /// </summary>
        private Toggle _tglStatus;
        /// <summary>
        /// 输入提示
        /// </summary>
        private string _enterTips;
        private InputField _inputName;

        /// <summary>
        /// Called with this item only after the user confirms deletion in the message box.
        /// </summary>
        public Action<AttributeItem> OnDelete;
        protected GameObject _tipsObj;

        public AttributeItem(GameObject go, ProductAttribute data)
        {
            _obj = go;
            _curData = data;
            Init();
        }

        public ProductAttribute Data
        {
            get { return _curData; }
        }

        private void Init()
        {
            _inputName = _obj.transform.Find("InputName").GetComponent<InputField>();
            _inputValue = _obj.transform.Find("InputValue").GetComponent<InputField>();
            //填盘局值
            _inputValue.text = _curData.attributeValue;
            //输入提示
            _enterTips = "请输入" + (_curData.isFixed.Equals(1) ? _curData.attributeName : string.Empty);
            // _enterTips is the prompt followed by the attribute name for fixed attributes and the
            // bare prompt for custom ones; it serves as this placeholder and as CheckValue's
            // message for an empty required fixed attribute.
            Text placeholder = _inputValue.transform.Find("Placeholder").GetComponent<Text>();
            //初始化值

            placeholder.text = _enterTips;

            _tglStatus = _obj.transform.Find("TglShow").GetComponent<Toggle>();
            // Listeners are added after the value text is filled, so filling it does not run
            // OnInputValueChanged; SetStatus below does run OnChangeToggle.
            AddEvent();
            SetName();
            SetStatus();
            AddAddressTips();
        }
        private void AddAddressTips()
        {
            if (!AttributeId.AddressId.Equals(_curData.attributeId))
                return;
           // The tip icon sits at anchored x = -315 on the row; BrandAttrItem places its own at
           // -286.
           _tipsObj = AddTips(_obj, -315);
            TipsTool.AddTips(_tipsObj, "请填写您门店或企业的详细地址，建议在地图软件中复制可搜索定位到的准确地址信息");
        }

        /// <summary>
        /// Creates a child named "tips" with an Image, places it at anchored x, loads the
        /// Product/tips sprite and sizes the image to that sprite; callers attach the tip text
        /// through TipsTool.
        /// </summary>
        protected GameObject AddTips(GameObject go, float x)
        {
            GameObject tips = new GameObject("tips", typeof(Image));
            tips.SetParent(go, false);
            tips.SetAnchoredPosX(x);
            Image image = tips.GetComponent<Image>();

            image.sprite = ResourceManager.LoadViewUI<Sprite>("Product/tips");
            image.SetNativeSize();
            return tips;
        }

        protected virtual void AddEvent()
        {
            // Only custom attributes get the delete button handler.
            if (_curData.isFixed.Equals(0)) //0不是固定属性 可以删除
            {
                GameObject btnClose = _inputName.transform.Find("BtnClose").gameObject;
                EventListener.Get<ClickListener>(btnClose).OnClick = this.OnSureDelete;
            }
            //选择状态
            _tglStatus.onValueChanged.AddListener(OnChangeToggle);
            _inputValue.onValueChanged.AddListener(OnInputValueChanged);
            _inputName.onValueChanged.AddListener(OnInputNameChanged);
        }
        private void OnSureDelete(GameObject go)
        {
            // Deletion waits for the OK button; cancel leaves the item as it is.
            ViewManager.Inst.OpenView<MsgBoxView>().Display("是否删除该自定义属性",()=>
                {
                    if (OnDelete == null)
                        return;
                    OnDelete(this);
                });
        }
        public void SetAnchoredPosY(float y)
        {
            if (_obj == null)
                return;
            _obj.SetAnchoredPosY(y);
        }
        protected virtual void OnInputValueChanged(string value)
        {
            // Stores the typed value at once, then re-evaluates the show toggle, since an empty
            // value disables it.
            _curData.attributeValue = value;
            SetStatus();
        }
        private void OnInputNameChanged(string value)
        {
            _curData.attributeName = value;
        }
        private void OnChangeToggle(bool isOn)
        {
            // Only an interactable toggle writes isDisplay, so when SetStatus forces the toggle
            // off for an empty value the stored flag survives; e.g. with isDisplay 1, clearing the
            // value and typing again turns the toggle back on.
            if (_tglStatus.interactable)
                _curData.isDisplay = isOn ? 1 : 0;
        }
        protected void SetStatus()
        {
            // Non-optional attributes have no show toggle at all.
            if (!_curData.Optional)
            {
                _tglStatus.gameObject.SetActive(false);
                return;
            }
            //输入空
            if (string.IsNullOrEmpty(_curData.attributeValue))
            {
                _tglStatus.interactable = false;
                _tglStatus.isOn = false;
            }
            else
            {
                _tglStatus.interactable = true;
                _tglStatus.isOn = _curData.isDisplay == 1;
            }
        }
        private void SetName()
        {
            if (_curData.isFixed.Equals(1)) //0不是固定属性 可以删除
            {
                Text name = _obj.transform.Find("Name").GetComponent<Text>();
                // Required fixed attributes get a red rich-text asterisk before the name, e.g.
                // "<color=red>*</color>Name:".
                string star = _curData.Optional ? string.Empty : "<color=red>*</color>";
                name.text = star + _curData.attributeName + ":";
                // Fixed attributes show their name as a label and hide the editable name field.
                _inputName.gameObject.SetActive(false);
            }
            else
            {
                _inputName.text = _curData.attributeName;
            }
        }

        public virtual void Dispose()
        {
            TipsTool.RemoveTips(_tipsObj);
            _tglStatus.onValueChanged.RemoveAllListeners();
            _inputValue.onValueChanged.RemoveAllListeners();
            _curData = null;
            OnDelete = null;
        }
        /// <summary>
        /// Destroys the row object first, then releases listeners and references through the
        /// overridable Dispose.
        /// </summary>
        public void Delete()
        {
            if (_obj != null)
                GameObject.Destroy(_obj);
            Dispose();
        }
        /// <summary>
        /// 检测值是否正确 错误返回提示，成功返回空
        /// </summary>
        /// <returns>The value.</returns>
        public string CheckValue()
        {
            // Blank means null, empty, or whitespace only. A fixed optional attribute passes; a
            // fixed required one fails with _enterTips when blank; a custom one fails when either
            // its value or its name is blank. An empty result means valid.
            if (_curData.IsFixed)
            {
                if (_curData.Optional)
                    return string.Empty;
                else if (IsNullOrEmpty(_curData.attributeValue))
                    return _enterTips;
            }
            else if (IsNullOrEmpty(_curData.attributeValue) || IsNullOrEmpty(_curData.attributeName))
            {
                return "自定义属性不能为空";
            }
            return string.Empty;
        }
        private bool IsNullOrEmpty(string value)
        {
            // e.g. "  " trims to "" and counts as blank.
            if (string.IsNullOrEmpty(value))
                return true;
            value = value.Trim();
            return string.IsNullOrEmpty(value);
        }
    }
}
