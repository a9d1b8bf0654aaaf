/*
 * Page indicator with left and right buttons. It stores CurIndex and PageCount from ChangeIndex
 * and raises OnMove only when the move stays in range. It never changes CurIndex itself; the owner
 * must call ChangeIndex after acting on a move.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using QuateDor.ZHouse.Unity.Common;

namespace Assets.QuateDor.ZHouse.View.BlockList
{
    public class PageIndex
    {
        private readonly GameObject _pageObj;
        
        public int CurIndex;
        public int PageCount = 1;
        private readonly GameObject _btnLeft;
        private readonly GameObject _btnRight;
        private readonly Text _indexText;
        public Action<MoveType> OnMove;

        public PageIndex(GameObject go)
        {
            _pageObj = go;
            // Stays hidden until ChangeIndex reports more than one page.
            _pageObj.SetActive(false);
            _btnLeft = _pageObj.transform.Find("LeftBtn").gameObject;
            _btnRight = _pageObj.transform.Find("RightBtn").gameObject;
            _indexText = _pageObj.transform.Find("IndexCount").GetComponent<Text>();
            AddEvent();
        }

        private void AddEvent()
        {
            // The click listener sits on each button's first child, not on the button object.
            _btnLeft.transform.GetChild(0).gameObject.Get<ClickListener>().OnClick = OnClickLeft;
            _btnRight.transform.GetChild(0).gameObject.Get<ClickListener>().OnClick = OnClickRight;
        }

        private void OnClickLeft(GameObject obj)
        {
            // A left click on the first page does nothing.
            if (CurIndex <= 0)
            {
                return;
            }

            if (OnMove == null) return;
            OnMove.Invoke(MoveType.Left);
        }

        private void OnClickRight(GameObject obj)
        {
            if (CurIndex >= PageCount - 1)
            {
                return;
            }

            if (OnMove == null) return;
            OnMove.Invoke(MoveType.Right);
        }

        public void ChangeIndex(int index, int pageCount)
        {
            CurIndex = index;
            PageCount = pageCount;
            // One page or fewer hides the indicator. Otherwise the text is 1-based: index 0 of 3
            // shows "1/3".
            if (pageCount <= 1)
            {
                _pageObj.SetActive(false);
            }
            else
            {
                _pageObj.SetActive(true);
                _indexText.text = (index + 1) + "/" + pageCount;
            }
        }
    }
}
