/*
 * One pooled row in the brand search results: holds a BrandData, shows its name with the search
 * term highlighted, and reports its data through OnClick when clicked.
 */
using QuateDor.ZHouse.Unity.Common;
using System;
using UnityEngine;
using UnityEngine.UI;
using Assets.QuateDor.ZHouse.Common;

namespace Assets.QuateDor.ZHouse.View.Product
{
    public class BrandItem
    {
        public BrandData _data;
        Text _text;
        public Action<BrandData> OnClick;
        private GameObject _obj;

        public BrandItem(GameObject go)
        {
            _obj = go;
            _text = go.GetComponentInChildren<Text>();
            // Reads _data at click time, so a reused row reports whatever SetData gave it last.
            EventListener.Get<ClickListener>(go).OnClick = delegate(GameObject o)
            {
                if (OnClick != null)
                    OnClick(_data);
            };
        }
       
        public void SetData(BrandData data, string value)
        {
            _data = data;
            // Every occurrence is wrapped, e.g. name "ABAB" with value "AB" shows
            // "<color=red>AB</color><color=red>AB</color>".
            _text.text = data.name.Replace(value,"<color=red>"+value+"</color>");
        }

        public void Show(bool show = true)
        {
            if (_obj == null)
                return;
            _obj.SetActive(show);
        }
        public void Dispose()
        {
            OnClick = null;
        }
    }
}
