/*
 * Builds one top-level entry of the category menu: a clickable title and a vertical stack of
 * SecondCategory panels cloned from the "Item" template. Each click on the title, a panel or a
 * panel's label forwards one category code to OnClick.
 */
using System;
using System.Collections.Generic;
using Assets.QuateDor.ZHouse.Common;
using Assets.QuateDor.ZHouse.View.Code;
using UnityEngine;
using UnityEngine.UI;
using QuateDor.ZHouse.Unity.Common;

namespace Assets.QuateDor.ZHouse.View.BlockList
{
    public class FirstCategory
    {
        private readonly FirstCategoryData _catalog;
        private readonly List<SecondCategory> _childList;

        private readonly GameObject _content;
        private readonly Text _text;
        public Action<string> OnClick;

        public FirstCategory(GameObject go, FirstCategoryData menu)
        {
            // A null menu leaves every field unset and builds nothing; Dispose copes with the null
            // child list.
            if (menu == null) return;
            _catalog = menu;
            _childList = new List<SecondCategory>();

            _content = go.transform.Find("Scroll/Viewport/Content").gameObject;
            _text = go.transform.Find("Name").GetComponent<Text>();
            _text.text = menu.name + BlockListControl.Model.GetTypeName();
            _text.SetSizeDeltaX(_text.preferredWidth);

            _text.gameObject.Get<ClickListener>().OnClick = o =>
            {
                // OnClick is read at click time, so the owner may assign it after construction.
                if (OnClick == null) return;
                OnClick.Invoke(menu.code);
            };

            InitCatalog();
        }

        private void InitCatalog()
        {
            var liObj = _content.transform.Find("Item").gameObject;
            if (_catalog?.childrenModelCategoryDTOList == null)
                return;
            // Panels stack downward, each moving posY by its own Height. Example: heights 100 and
            // 70 place panels at 0 and -100, leave posY at -170, and size the content to 180.
            var posY = 0f;
            foreach (var catalog in _catalog.childrenModelCategoryDTOList)
            {
                //没有第三层不创建
                if (catalog.childrenModelCategoryDTOList == null || catalog.childrenModelCategoryDTOList.Count == 0)
                    continue;
                var obj = UnityEngine.Object.Instantiate(liObj);
                obj.SetParent(_content, false);
                obj.SetActive(true);

                var subCat = new SecondCategory(obj, catalog);
                subCat.SetPosY(posY);
                _childList.Add(subCat);
                posY -= subCat.Height;

                subCat.OnClick = (code) =>
                {
                    if (OnClick == null) return;
                    OnClick.Invoke(code);
                };
            }

            // The 10 units added to the stacked height keep a margin below the last panel.
            _content.SetSizeDeltaY(-posY + 10);
        }


        public void Dispose()
        {
            if (_childList != null)
            {
                foreach (var subCat in _childList)
                {
                    subCat.Dispose();
                }
            }

            _childList?.Clear();
        }
    }
}
