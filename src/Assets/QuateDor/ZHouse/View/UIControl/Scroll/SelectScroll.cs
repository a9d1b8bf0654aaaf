/*
 * Shows a wrapping grid of toggle chips inside a scroll view. SetData reuses pooled SelectItem
 * chips by index, creating more from the Item template as needed. It flows them left to right into
 * rows 40 apart, sizes Content to fit and hides leftover chips. Any chip toggle raises OnSelect,
 * and Show registers the panel with ClickHide whenever it opens.
 */
using QuateDor.ZHouse.Unity.Common;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Assets.QuateDor.ZHouse.Common;

namespace Assets.QuateDor.ZHouse.View.UIControl.Scroll
{
	public class SelectScroll
	{
		public Action OnSelect;
		private readonly GameObject _obj;
		private List<SelectItem> _itemList;

		private GameObject _item;
		private Transform _parent;

		public SelectScroll(GameObject go)
		{
			_obj = go;
			_parent = go.transform.Find("Scroll/Content");
			_item = _parent.Find("Item").gameObject;
			_itemList = new List<SelectItem>();
			Show(false);
		}
		/// <summary>
		/// 是否显示状态
		/// </summary>
		public bool IsShow => _obj.activeSelf;

		public void SetData(List<SelectData> dataList)
		{
			ShowList(dataList);
		}
		/// <summary>
		/// 设置显示状态
		/// </summary>
		/// <param name="show"></param>
		public void Show(bool show = true)
		{
			_obj?.SetActive(show);
			if (show)
			{
				ClickHide.Inst.AddHide(_obj);
			}
		}
		/// <summary>
		/// 获取选择数据
		/// </summary>
		/// <returns></returns>
		public List<SelectData> GetSelectData()
		{
			// Walks every pooled chip, hidden ones included, and returns the bound data of those
			// marked selected.
			List<SelectData> list = new List<SelectData>();
			foreach (var item in _itemList)
			{
				if (item.IsSelect)
				{
					list.Add(item.Data);
				}
			}
			return list;
		}
        /// <summary>
        /// 创建列表
        /// </summary>
        /// <param name="dataList"></param>
        private void ShowList(List<SelectData> dataList)
		{
			// Row width is that of Content's parent.
			int width = (int)_parent.parent.GetRectrf().sizeDelta.x;
			float posX = 0;
			float posY = 0;
			int gap = 10;
			for (int i = 0; i < dataList.Count; i++)
			{
				SelectData data = dataList[i];
				if (i < _itemList.Count)
				{
					_itemList[i].SetData(data);
				}
				else
				{
					AddItem(data);
				}
				SelectItem item = _itemList[i];
				item.Show();
				// Wraps when the chip would pass the right edge: width 200 with chips 84, 84 and
				// 60 wide puts the first two at x 0 and 94, then the third at x 0, y -40.
				if (posX + item.Width > width)
				{
					posX = 0;
					posY -= 40;
				}
				item.SetAnchoredPos(posX, posY);
				posX += item.Width + gap;
			}

			// Content height is the depth of the rows plus 10 plus 40, e.g. two rows (posY -40)
			// give 90.
			float sizeY = -posY + 10;
			_parent.SetSizeDeltaY(sizeY + 40);
			// Pooled chips beyond the new list are hidden but kept for reuse.
			if (dataList.Count >= _itemList.Count)
			{
				return;
			}
			for (int i = dataList.Count; i < _itemList.Count; i++)
			{
				_itemList[i].Show(false);
			}
		}
        /// <summary>
        /// 添加列表
        /// </summary>
        /// <param name="data"></param>
        private void AddItem(SelectData data)
		{
			GameObject go = UnityEngine.Object.Instantiate(_item);
			go.SetParent(_parent, false);
			SelectItem item = new SelectItem(go);
			item.SetData(data);
			_itemList.Add(item);
			// Bound once at creation, and the closure reads OnSelect at click time, so OnSelect
			// can be replaced later without rewiring reused chips.
			item.OnClick = o => OnSelect?.Invoke();
		}
        /// <summary>
        /// 设置位置
        /// 默认是左上角坐标
        /// </summary>
        /// <param name="pos"></param>
        public void SetPos(Vector2 pos)
        {
            _obj?.SetAnchoredPos(pos);
        }
        /// <summary>
        /// 设置列表大小
        /// </summary>
        /// <param name="sizeX"></param>
        public void SetSizeX(float sizeX)
        {
            _obj?.SetSizeDeltaX(sizeX);
        }
        /// <summary>
        /// 释放
        /// </summary>
        public void Dispose()
		{
			OnSelect = null;
			_itemList.Clear();
		}
	}
}
