/*
 * Builds a horizontal menu of first-level categories and reports the chosen category code through
 * OnClick; the All button reports an empty code. SetCatalogData must run before Show, because Show
 * does nothing while no categories are set, and it also does nothing when the panel is already
 * active. Hiding goes through ClickHide, with which Show registers the panel.
 */
using System;
using System.Collections.Generic;
using Assets.QuateDor.ZHouse.Common;
using Assets.QuateDor.ZHouse.View.Code;
using UnityEngine;
using UnityEngine.UI;
using QuateDor.ZHouse.Unity.Common;
using Object = UnityEngine.Object;

namespace Assets.QuateDor.ZHouse.View.BlockList
{
    public class BlockCategory
    {
        private readonly GameObject _obj;
        public Action<string> OnClick;
        private readonly RectTransform _content;
        private readonly GameObject _item;
        private List<FirstCategoryData> _catalogsList;

        private List<FirstCategory> _firstList = new List<FirstCategory>();

        public BlockCategory(GameObject obj)
        {
            _obj = obj;
            _content = _obj.transform.Find("Content").GetRectrf();
            _item = _content.Find("MenuItem").gameObject;
            GameObject goAll = _obj.transform.Find("BtnAll").gameObject;
            goAll.GetComponent<Text>().text = "全部" + BlockListControl.Model.GetTypeName();
            // The empty string stands for all categories of the current type.
            EventListener.Get<ClickListener>(goAll).OnClick = go => { OnClick?.Invoke(string.Empty); };
        }

        public void Hide()
        {
            ClickHide.Inst.Trigger();
        }

        public void Show()
        {
            if (_obj.activeSelf)
            {
                return;
            }

            if (_catalogsList == null || _catalogsList.Count == 0)
            {
                return;
            }

            _obj.SetActive(true);

            ClickHide.Inst.AddHide(_obj);
        }

        public void SetCatalogData(List<FirstCategoryData> catalogs)
        {
            _catalogsList = catalogs;
            for (int i = 0; i < catalogs.Count; i++)
            {
                FirstCategoryData data = catalogs[i];
                GameObject go = Object.Instantiate(_item);
                go.SetParent(_content);
                go.SetActive(true);
                // Items are placed 400 units apart, so the third item is at x=800.
                go.SetAnchoredPosX(i * 400);
                FirstCategory category = new FirstCategory(go, data);
                _firstList.Add(category);
                // OnClick is read when the click happens, so a handler assigned after this still
                // receives the code.
                category.OnClick = cCode => { OnClick?.Invoke(cCode); };
            }
            UpdatePos();
        }

        private void UpdatePos()
        {
            // Widths follow the item count: with three items the content is 1200 wide and the
            // panel 1340, always 140 more than the content.
            _content.SetSizeDeltaX(_firstList.Count * 400);
            _obj.SetSizeDeltaX(140 + _firstList.Count * 400);
        }

        public void Dispose()
        {
            // After Dispose the list is null, so a second call returns here.
            if (_firstList == null)
            {
                return;
            }

            foreach (FirstCategory category in _firstList)
            {
                category.Dispose();
            }

            _firstList = null;
        }
    }
}
