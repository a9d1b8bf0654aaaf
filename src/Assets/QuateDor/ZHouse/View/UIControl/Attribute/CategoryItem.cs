/*
 * A category picker field. SetData turns a three-level category tree into MenuData nodes, and
 * ShowList opens the MenuScroll at this field's position. The scroll's click callback records the
 * chosen code at each level. Choosing a third-level entry closes the list, shows the category name
 * looked up from all three codes, stores the entry's id as the field value and raises OnSelect.
 * SetCode and SetId restore an earlier selection without changing the shown text.
 */
using Assets.QuateDor.ZHouse.Common;
using Assets.QuateDor.ZHouse.View.BlockList;
using Assets.QuateDor.ZHouse.View.UIControl.Scroll;
using QuateDor.ZHouse.Unity.Common;
using UnityEngine;

namespace Assets.QuateDor.ZHouse.View.UIControl.Attribute
{
    public class CategoryItem : SelectItem
    {
        public System.Action OnSelect;
        readonly MenuScroll _scroll;

        GameObject _input;

        public CategoryItem(GameObject go, MenuScroll scroll) : base(go)
        {
            _scroll = scroll;
            // CheckValue returns this prompt while no category is selected.
            InputTips = "请选择类目";
        }

        public string FirstCode
        {
            get;
            private set;
        }

        public string SecondCode
        {
            get;
            private set;
        }

        public string ThirdCode
        {
            get;
            private set;
        }

        System.Collections.Generic.List<MenuData> _menuList;

        public void SetData(string name, System.Collections.Generic.List<FirstCategoryData> firstList)
        {
            SetText(name);

            _menuList = new System.Collections.Generic.List<MenuData>();

            foreach (var first in firstList)
            {
                var firstData = new MenuData { ChildList = new System.Collections.Generic.List<MenuData>(), Code = first.code, Name = first.name };

                // A null child list is treated as empty, so a category without children produces a
                // node with an empty ChildList.
                foreach (var second in first.childrenModelCategoryDTOList ?? new System.Collections.Generic.List<SecondCategoryData>())
                {
                    var secondData = new MenuData { ChildList = new System.Collections.Generic.List<MenuData>(), Code = second.code, Name = second.name };

                    foreach (var third in second.childrenModelCategoryDTOList ?? new System.Collections.Generic.List<ThirdCategoryData>())
                    {
                        // Only third-level nodes carry an Id, which becomes StringValue when
                        // picked; their ChildList stays null.
                        var thirdData = new MenuData { Id = third.id, Code = third.code, Name = third.name };

                        secondData.ChildList.Add(thirdData);
                    }

                    firstData.ChildList.Add(secondData);
                }

                _menuList.Add(firstData);
            }
        }

        protected override void ShowList()
        {
            // A list that is already open is neither reopened nor reset.
            if (_scroll.IsShow)
            {
                return;
            }

            base.ShowList();

            // Width and position come from _size and _pos in the base class.
            _scroll.SetSizeX(_size.x);
            _scroll.SetData(_menuList, 3);

            _scroll.OnClick = OnClick;

            _scroll.Show(true);
            _scroll.SetPos(_pos, 0, false);
        }

        void OnClick(int i, MenuData data)
        {
            // i is the menu level clicked, and -1 closes the list. A pick at level 0 or 1 only
            // records that code and leaves the other codes as they were, so a later level-2 pick
            // combines all three.
            switch (i)
            {
                case -1:
                    HideList();
                    break;
                case 0:
                    FirstCode = data.Code;
                    break;
                case 1:
                    SecondCode = data.Code;
                    break;
                case 2:
                    ThirdCode = data.Code;
                    HideList();
                    SetText(BlockListControl.Inst.GetCategoryByCode(FirstCode, SecondCode, ThirdCode));
                    StringValue = data.Id;
                    OnSelect?.Invoke();
                    break;
            }
        }

        /// <summary>
        /// Sets the codes without changing the text or StringValue; SetId sets the value
        /// separately.
        /// </summary>
        public void SetCode(string first, string second, string third)
        {
            FirstCode = first;
            SecondCode = second;
            ThirdCode = third;
        }

        public void SetId(string id)
        {
            StringValue = id;
        }

        public override void Dispose()
        {
            base.Dispose();
            _scroll.Dispose();
        }
    }
}
