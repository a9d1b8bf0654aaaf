/*
 * Shows data in pages of twelve BlockItems using two ItemList pages that swap roles: one is on
 * screen, and the other is filled and slid in on each page change. SetBlockData resets to page
 * zero. Drags on the list or its items, and moves from the page index, step one page left or
 * right. Moving past the first or last page is passed out through EndDrag instead. The content
 * rect is tweened one screen width per move, and IsMove blocks new drags until the tween ends.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using QuateDor.ZHouse.Unity.Common;
using Assets.QuateDor.ZHouse.Common;
using Assets.QuateDor.ZHouse.View.Loading;
using Assets.QuateDor.ZHouse.View.Tip;
using DG.Tweening;
using UnityEngine.EventSystems;

namespace Assets.QuateDor.ZHouse.View.BlockList
{
    public class BlockList
    {
        /// <summary>
        /// _showCurPage tells which of the two pages is on screen; the roles swap after each
        /// animated move.
        /// </summary>
        private ItemList _curPage;
        private ItemList _nextPage;

        private List<ObjectBaseData> _itemList;
        private readonly RectTransform _content;
        private readonly PageIndex _page;
        /// <summary>
        /// X position of the page on screen, always a multiple of _screenWidth; the content is
        /// anchored at its negative.
        /// </summary>
        private float _curPos;

        public bool IsMove { get; private set; }
        /// <summary>
        /// Called with Right when dragging past the last page and with Left before the first.
        /// </summary>
        public Action<MoveType> EndDrag;

        private bool _drag;
        private Vector2 _dragOffset;

        public Action<BlockItem> OnDelete;
        private readonly GameObject _emptyObj;
        // 是否显示当前页
        private bool _showCurPage = true;
        /// <summary>
        /// Distance between page positions and the length of one move.
        /// </summary>
        private float _screenWidth = 1200;

        private int _blockCount = 12;

        /// <summary>
        /// The icon cache is created before Init builds the pages that read it. The page indicator
        /// is the PageIndex sibling under the list's parent.
        /// </summary>
        public BlockList(GameObject go) {
            _content = go.transform.Find("Parent").GetRectrf();
            _emptyObj = go.transform.Find("Empty").gameObject;
            BlockItem.SpriteDict = new Dictionary<string, Sprite>();
            var page = go.transform.parent.Find("PageIndex").gameObject;
            _page = new PageIndex(page);
            Init();
            IsMove = false;//返回false允许滑动
            AddDragEvent(go);
        }

        /// <summary>
        /// The "ItemList" template is cloned twice and then destroyed, leaving only the two working
        /// pages.
        /// </summary>
        private void Init()
        {
            var item = _content.Find("ItemList").gameObject;
            _curPage = new ItemList(CreatePage(item), _blockCount);
            _nextPage = new ItemList(CreatePage(item), _blockCount);
            GameObject.Destroy(item);
            AddEvent(_curPage);
            AddEvent(_nextPage);
            _page.OnMove += OnEndMove;
        }

        private void AddEvent(ItemList itemList)
        {
            foreach (var blockItem in itemList.BlockItems)
            {
                AddDragEvent(blockItem.Obj);
                blockItem.OnDelete = delegate(BlockItem item)
                {
                    OnDelete?.Invoke(item);
                };
            }
        }

        public void Dispose()
        {
            if (_curPage != null) _curPage.Dispose();
            if (_nextPage != null) _nextPage.Dispose();
            _curPage = null;
            _nextPage = null;
            EndDrag = null;
            _page.OnMove -= OnEndMove;
            if (BlockItem.SpriteDict != null)
            {
                BlockItem.SpriteDict.Clear();
                BlockItem.SpriteDict = null;
            }
        }

        private GameObject CreatePage(GameObject item)
        {
            var go = GameObject.Instantiate(item);
            go.SetParent(_content,false);
            go.SetActive(true);
            return go;
        }

        private void AddDragEvent(GameObject go) {
            EventListener.Get<DragListener>(go).BeginDrag = OnBeginDrag;
            EventListener.Get<DragListener>(go).Drag = OnDrag;
            EventListener.Get<DragListener>(go).EndDrag = OnEndDrag;
        }
        //从0开始
        public void SetBlockData(List<ObjectBaseData> dataList, MoveType type = MoveType.None)
        {
            var pageCount = 1;
            if (dataList != null)
            {
                // Integer division truncates toward zero: 0 items give -1/12+1 = 1 page, 12 give
                // 1, and 13 give 2. Null data also gives 1.
                pageCount = (dataList.Count - 1) / _blockCount + 1;
            }
            _emptyObj.SetActive(dataList == null || dataList.Count == 0);
            _itemList = dataList;
            SetNextPage(0, type, pageCount);
        }

        /// <summary>
        /// With MoveType.None the page on screen is refilled in place; otherwise the hidden page is
        /// filled and animated in.
        /// </summary>
        private void SetNextPage(int index,MoveType type,int pageCount) {
            var itemList = GetItemList(type);
            itemList.SetData(index * _blockCount,_itemList);
            _page.ChangeIndex(index, pageCount);
            MoveAnim(type);
        }

        private void UpdateCurPage() {
            var itemList = _showCurPage ? _curPage : _nextPage;
            itemList.SetData(_page.CurIndex * _blockCount, _itemList);
        }

        private void SetNextPagePosX(float x)
        {
            if (_showCurPage)
            {
                _nextPage.SetPosX(x);
            }
            else
            {
                _curPage.SetPosX(x);
            }
        }

        /// <summary>
        /// Example: _curPos 0 and Right place the hidden page at 1200 and tween the content to
        /// -1200 over 0.3 s. On completion the roles swap and _curPos becomes 1200. Any type other
        /// than Left moves right.
        /// </summary>
        private void MoveAnim(MoveType type) {
            if (type == MoveType.None)
                return;
            IsMove = true;
            var dir = type == MoveType.Left ? -1 : 1;
            var posX = _curPos + dir * _screenWidth;
            SetNextPagePosX(posX);
            _content.DOAnchorPosX(-posX, 0.3f).OnComplete(() =>
            {
                IsMove = false;
                _showCurPage = !_showCurPage;
                _curPos = _curPos + dir * _screenWidth;
            });
        }

        private void Next() {
            if (_page.CurIndex >= _page.PageCount - 1) {
                EndDrag?.Invoke(MoveType.Right);
                return;
            }
            SetNextPage(_page.CurIndex + 1, MoveType.Right, _page.PageCount);
        }

        private void Previous() {
            if (_page.CurIndex <= 0) {
                EndDrag?.Invoke(MoveType.Left);
                return;
            }
            SetNextPage(_page.CurIndex - 1, MoveType.Left, _page.PageCount);
        }

        /// <summary>
        /// Removes the first entry that is the same object as the item's data. An empty list takes
        /// the empty path of SetBlockData. If the current page is now past the end, for example 13
        /// items on page 1 becoming 12, it slides left; otherwise the current page is refilled and
        /// the page count updated.
        /// </summary>
        public void RemoveItem(BlockItem blockItem)
        {
            if (blockItem?.ItemData == null)
                return;
            foreach (var baseData in _itemList)
            {
                if (baseData == blockItem.ItemData)
                {
                    _itemList.Remove(baseData);
                    break;
                }
            }
            if (_itemList.Count == 0)
            {
                SetBlockData(_itemList);
            }
            else
            {
                var pageCount = (_itemList.Count - 1) / _blockCount + 1;
                if (_page.CurIndex >= pageCount)
                {
                    SetNextPage(_page.CurIndex - 1, MoveType.Left, pageCount);
                }
                else
                {
                    UpdateCurPage();
                    if (pageCount != _page.PageCount)
                    {
                        _page.ChangeIndex(_page.CurIndex,pageCount);
                    }
                }
            }
        }

        /// <summary>
        /// None selects the page on screen; a move selects the hidden one.
        /// </summary>
        private ItemList GetItemList(MoveType type)
        {
            var showCurPage = type == MoveType.None ? _showCurPage : !_showCurPage;
            return showCurPage ? _curPage : _nextPage;
        }

        #region Drag
        /// <summary>
        /// A drag turns the page only when the total offset exceeds 100 units and is more
        /// horizontal than vertical. A leftward drag (negative x) goes to the next page.
        /// </summary>
        private void OnEndDrag(PointerEventData eventData)
        {
            if (!_drag)
                return;
            var moveType = MoveType.None;
            if (_dragOffset.magnitude > 100 && Mathf.Abs(_dragOffset.x) > Math.Abs(_dragOffset.y))
                moveType = _dragOffset.x < 0 ? MoveType.Right : MoveType.Left;
            OnEndMove(moveType);
            _dragOffset = Vector2.one;
            _drag = false;
        }

        private void OnDrag(PointerEventData eventData)
        {
            if(!_drag)
                return;
            _dragOffset += eventData.delta;
        }

        /// <summary>
        /// A drag begun while a tween runs is ignored to its end, since _drag stays false.
        /// </summary>
        private void OnBeginDrag(PointerEventData eventData)
        {
            if(IsMove)
                return;
            _drag = true;
            _dragOffset = Vector2.one;
        }

        /// <summary>
        /// Also handles moves raised by the page index.
        /// </summary>
        private void OnEndMove(MoveType type)
        {
            if(type == MoveType.Left)
                Previous();
            if (type == MoveType.Right)
                Next();
        }
        #endregion
    }
}
