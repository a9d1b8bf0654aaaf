/*
 * One page of a fixed number of item slots, cloned from the page's "BlockItem" template, which is
 * destroyed after cloning. SetData fills the slots from a shared list starting at an offset, and
 * SetPosX moves the whole page horizontally.
 */
using System.Collections.Generic;
using Assets.QuateDor.ZHouse.Common;
using UnityEngine;

namespace Assets.QuateDor.ZHouse.View.BlockList
{
    public class ItemList
    {
        private readonly GameObject _pageObj;
        private List<BlockItem> _blockItems;
        private readonly int _maxCount;
        private readonly GameObject _item;

        public ItemList(GameObject pageObj, int maxCount)
        {
            _pageObj = pageObj;
            _maxCount = maxCount;
            _item = pageObj.transform.Find("BlockItem").gameObject;
            _item.SetActive(false);
            InitItem();
        }

        public List<BlockItem> BlockItems
        {
            get { return _blockItems; }
        }

        private void InitItem()
        {
            _blockItems = new List<BlockItem>();
            for (var i = 0; i < _maxCount; i++)
            {
                var item = Object.Instantiate(_item);
                item.SetParent(_pageObj, false);
                var blockItem = new BlockItem(item);
                _blockItems.Add(blockItem);
            }

            // Only the clones remain after this, so the template cannot be found again on the same
            // page object.
            UnityEngine.Object.Destroy(_item);
        }

        /// <summary>
        /// Slots past the end of the list, or all slots for a null list, get null data. Example:
        /// maxCount 8, startIndex 16 and 20 items fill slots 0-3 with items 16-19 and slots 4-7
        /// with null.
        /// </summary>
        public void SetData(int startIndex, List<ObjectBaseData> dataList)
        {
            for (var i = 0; i < _maxCount; i++)
            {
                var blockItem = _blockItems[i];
                ObjectBaseData data = null;
                var index = i + startIndex;
                if (dataList != null && index < dataList.Count)
                {
                    data = dataList[index];
                }

                blockItem.SetItemData(data);
            }
        }

        public void SetPosX(float x)
        {
            _pageObj.SetAnchoredPosX(x);
        }

        /// <summary>
        /// Clearing the list makes a second Dispose return at the null check.
        /// </summary>
        public void Dispose()
        {
            if (_blockItems == null)
                return;

            for (var i = 0; i < _maxCount; i++)
            {
                _blockItems[i].Dispose();
            }

            _blockItems = null;
        }
    }
}
