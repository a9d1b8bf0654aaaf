/*
 * Brand row: an attribute row whose value field searches a brand list, with the brand dropdown
 * placed 120 units below the row and a tip icon beside it. Typing filters BrandList and shows it;
 * attributeValue and attributeItemId are set only when a brand is picked, or cleared on a click
 * elsewhere, never from typed text alone.
 */
using UnityEngine;
using UnityEngine.UI;
using QuateDor.ZHouse.Unity.Common;
using Assets.QuateDor.ZHouse.Common;
using Assets.QuateDor.ZHouse.View.Code;

namespace Assets.QuateDor.ZHouse.View.Product
{
    public class BrandAttrItem : AttributeItem
    {
        BrandList _brand;
        /// <summary>
        /// The base constructor runs Init before _brand is set; Init fills the value before
        /// registering listeners, so the override below is not called while _brand is still null.
        /// </summary>
        public BrandAttrItem(GameObject go, ProductAttribute data, GameObject brand) : base(go, data)
        {
            brand.SetParent(go, false);
            brand.SetAnchoredPosY(-120f);
            _brand = new BrandList(brand, ProductControl.Model.BrandList) { OnSelect = this.OnSelect };
            _tipsObj = AddTips(go, -286);
            TipsTool.AddTips(_tipsObj, "如果没有找到您所需要的品牌,请联系我们400-000-0000进行添加,也可以选择自定义添加");
        }

        public override void Dispose()
        {
            base.Dispose();
            if (_brand == null)
                return;
            _brand.Dispose();
            _brand = null;
        }

        void OnSelect(BrandData data)
        {
            if (data == null)//点击屏幕空白处
            {
                _inputValue.text = string.Empty;
                Data.attributeValue = string.Empty;
                Data.attributeItemId = string.Empty;
            }
            else
            {
                _inputValue.text = data.name;
                Data.attributeValue = data.name;
                Data.attributeItemId = data.id;
                //选择了某一项信息
                _brand.Show(false);
            }
            SetStatus();
        }

        protected override void OnInputValueChanged(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                _brand.Show(false);
                return;
            }

            if (!_brand.IsShow)
            {
                _brand.Show();
                // Moves the row last among its siblings so its dropdown draws above later rows.
                _obj.transform.SetAsLastSibling();
            }
            _brand.Search(value);
        }
    }
}
