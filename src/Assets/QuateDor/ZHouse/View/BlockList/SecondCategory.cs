/*
 * Second-level panel of the category menu: a clickable title and third-level labels, cloned from
 * the "Text" template under "Parent", that wrap into rows. It computes Height so FirstCategory can
 * stack panels. Clicking the title sends this entry's code; clicking a label sends that label's
 * code.
 */
using System;
using Assets.QuateDor.ZHouse.Common;
using UnityEngine;
using UnityEngine.UI;
using QuateDor.ZHouse.Unity.Common;

namespace Assets.QuateDor.ZHouse.View.BlockList
{
    public class SecondCategory
    {
        private readonly SecondCategoryData _catalog;
        private readonly GameObject _obj;
        private readonly GameObject _content;
        public float Height;
        private readonly Text _text;

        public SecondCategory(GameObject go, SecondCategoryData menu)
        {
            _catalog = menu;
            _obj = go;
            _content = _obj.transform.Find("Parent").gameObject;
            _text = _obj.transform.Find("Text").GetComponent<Text>();
            _text.text = menu.name;
            _text.SetSizeDeltaX(_text.preferredWidth);
            _text.gameObject.Get<ClickListener>().OnClick = o =>
            {
                if (OnClick == null) return;
                OnClick.Invoke(menu.code);
            };

            Init();
        }

        private void Init()
        {
            _text.text = _catalog.name;
            // With no child list, Height stays 0. FirstCategory never builds such panels, because
            // it skips them first.
            if (_catalog?.childrenModelCategoryDTOList == null)
                return;

            var lableObj = _content.transform.Find("Text").gameObject;

            // Labels flow left to right. Each takes its text width plus 10; one that would cross
            // 290 starts a new row 30 lower. Example: three labels 100 wide (110 with spacing) sit
            // at x 0 and 110, then 330 > 290 moves the third to x 0, y -30.
            var maxWidth = 290;
            float posX = 0;
            float posY = 0;
            var space = 10;

            for (var i = 0; i < _catalog.childrenModelCategoryDTOList.Count; i++)
            {
                var catalog = _catalog.childrenModelCategoryDTOList[i];
                var obj = UnityEngine.Object.Instantiate(lableObj);
                obj.SetParent(_content, false);
                obj.SetActive(true);

                var text = obj.GetComponent<Text>();
                text.text = catalog.name;
                // The object name carries the third-level code, which OnClickItem sends on.
                obj.name = catalog.code;
                obj.Get<ClickListener>().OnClick = OnClickItem;

                float width = text.preferredWidth;
                text.SetSizeDeltaX(width);
                width += space;
                if (posX + width > maxWidth)
                {
                    posX = 0;
                    posY -= 30;
                }

                obj.SetAnchoredPosX(posX);
                obj.SetAnchoredPosY(posY);

                posX += width;
            }

            // The content height is the row count times 30. Height adds 40 on top, and the parent
            // uses it as this panel's full stacking height.
            float height = -posY + 30;
            Height = height + 40;
            _content.SetSizeDeltaY(height);
        }

        public void SetPosY(float y)
        {
            if (_obj == null) return;
            _obj.transform.SetAnchoredPosY(y);
        }

        private void OnClickItem(GameObject go)
        {
            if (OnClick == null) return;
            OnClick.Invoke(go.name);
        }

        public void Dispose()
        {
        }

        public Action<string> OnClick;
    }
}
