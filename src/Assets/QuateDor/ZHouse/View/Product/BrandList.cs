/*
 * Filters a fixed list of brands by substring and shows the matches in a pooled scroll list.
 * Search builds the result list, and ShowList reuses BrandItem rows, instantiating the Item
 * template only when more rows are needed and hiding the rest; a click on a row sends that brand
 * to OnSelect. While the list is shown, a click outside registered with ClickHide calls
 * OnSelect(null); hiding or disposing clears ClickHide.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using QuateDor.ZHouse.Unity.Common;
using Assets.QuateDor.ZHouse.Common;
using Assets.QuateDor.ZHouse.View.Code;

namespace Assets.QuateDor.ZHouse.View.Product
{
    public class BrandList
    {
        private GameObject _obj;
        private List<BrandData> _brandList;
        /// <summary>
        /// 返回 null表示失败
        /// </summary>
        public Action<BrandData> OnSelect;

        private GameObject _item;
        private GameObject _content;
        private List<BrandItem> _brandItems;
        /// <summary>
        /// Reused across searches and cleared at the start of each one.
        /// </summary>
        private List<BrandData> _resultList;
        private GameObject _noneTips;

        public BrandList(GameObject go, List<BrandData> dataList)
        {
            _obj = go;
            _brandList = dataList;
            _brandItems = new List<BrandItem>();
            _resultList = new List<BrandData>();
            Init();
        }

        public bool IsShow
        {
            get { return _obj.activeSelf; }
        }
        private void Init()
        {
            _content = _obj.transform.Find("Viewport/Content").gameObject;
            _item = _content.transform.Find("Item").gameObject;
            _noneTips = _obj.transform.Find("Tips").gameObject;
        }

        public void Search(string value)
        {
            _resultList.Clear();
            // Without a brand list, the empty tip is shown and the existing rows are left as they
            // are.
            if (_brandList == null)
            {
                _noneTips.SetActive(true);
                return;
            }
            foreach (var data in this._brandList)
            {
                // string.Contains is ordinal and case-sensitive, so "ab" does not match "AB".
                if (data.name.Contains(value))
                    _resultList.Add(data);
            }
            ShowList(this._resultList, value);
        }

        void ShowList(List<BrandData> list, string value)
        {
            for (int i = 0; i < list.Count; i++)
            {
                BrandData data = list[i];
                if (i < _brandItems.Count)
                {
                    _brandItems[i].SetData(data, value);
                    _brandItems[i].Show(true);
                }
                else
                    AddBrandItem(data, value);
            }
            _noneTips.SetActive(list.Count == 0);
            // Example: with four pooled rows and one result, row 0 is rebound and rows 1 to 3 are
            // hidden; with six results, two more rows are instantiated.
            if (list.Count >= _brandItems.Count)
                return;
            for (int i = list.Count; i < _brandItems.Count; i++)
            {
                _brandItems[i].Show(false);
            }
        }

        /// <summary>
        /// 添加Brand子项
        /// </summary>
        /// <param name="data">Data.</param>
        void AddBrandItem(BrandData data, string value)
        {
            GameObject go = GameObject.Instantiate(_item);
            go.SetParent(_content, false);
            BrandItem brandItem = new BrandItem(go);
            brandItem.SetData(data, value);
            _brandItems.Add(brandItem);
            // The delegate reads OnSelect at click time, so it follows later changes to that
            // field.
            brandItem.OnClick = delegate(BrandData clickData)
            {
                OnSelect(clickData);
            };
        }

        public void Show(bool show = true)
        {
            if (_obj != null)
                _obj.SetActive(show);
            if (show)
            {
                // A click outside this object calls OnSelect(null), which BrandAttrItem handles by
                // clearing the brand value and id.
                ClickHide.Inst.AddHide(_obj, delegate
                {
                    if (OnSelect == null)
                        return;
                    OnSelect(null);
                });
            }
            else
                ClickHide.Inst.Clear();
        }

        public void Dispose()
        {
            ClickHide.Inst.Clear();
            OnSelect = null;
            Show(false);
        }
    }
}
