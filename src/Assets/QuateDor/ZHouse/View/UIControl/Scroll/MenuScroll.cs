/*
 * Lays out a cascading menu of SingleScroll columns inside one panel. SetData fixes the level
 * count and the panel width, hides old columns and fills column 0. Clicking an entry in a
 * non-final column fills the next column with its children and hides deeper ones, while a click in
 * the last column hides the panel. Every click is reported through OnClick with its column index,
 * and columns are pooled by index across calls.
 */
using Assets.QuateDor.ZHouse.Common;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.QuateDor.ZHouse.View.UIControl.Scroll
{
	public class MenuScroll
	{
		private GameObject _obj;
		public Action<int, MenuData> OnClick;
		private List<SingleScroll> _scrollList;
		private GameObject _item;
		private float _width;
		private int _count;
		public MenuScroll(GameObject go)
		{
			_obj = go;
			_item = _obj.transform.Find("Scroll").gameObject;
			_scrollList = new List<SingleScroll>();
			Show(false);
		}

		/// <summary>
		/// 是否显示
		/// </summary>
		public bool IsShow => _obj.activeSelf;

		/// <summary>
		/// 设置菜单数组
		/// </summary>
		/// <param name="menuList">菜单列表</param>
		/// <param name="count">菜单级数</param>
		public void SetData(List<MenuData> menuList, int count)
		{
			_width = _obj.GetRectrf().sizeDelta.x;
			_count = count;
			foreach (var scroll in _scrollList)
			{
				scroll.Show(false);
			}
			SetScroll(menuList, 0);

			// The callback passed to ClickHide reports level -1 with null data.
			ClickHide.Inst.AddHide(_obj, () => OnClick?.Invoke(-1, null));
		}

		private void SetScroll(List<MenuData> dataList, int i)
		{
			float cellX = _width / _count;		//单个（对应级别）菜单的宽度
			SingleScroll scroll = GetScroll(i);
			scroll.SetData(dataList, i < (_count - 1));
			// Two levels split 40/60: width 300 gives column 0 at x 0, 120 wide, and column 1 at x
			// 120, 180 wide. Other counts use equal cells, so 3 levels of 300 give 100 each.
			if (_count == 2)
			{
				if (i == 0)
				{
					scroll.SetPosX(0);
					scroll.SetWidth(_width * 0.4f);
				}
				else
				{
					scroll.SetPosX(_width * 0.4f);
					scroll.SetWidth(_width * 0.6f);
				}
			}
			else
			{
				scroll.SetPosX(i * cellX);
				scroll.SetWidth(cellX);
			}
			scroll.Show();
		}

		/// <summary>
		/// 修改菜单位置
		/// </summary>
		/// <param name="pos">x：横向坐标；y：纵向坐标</param>
		/// <param name="sizeY">高度</param>
		/// <param name="isUp">是否从上往下显示</param>
		public void SetPos(Vector2 pos, float sizeY = 0, bool isUp = false)
		{
			// isUp raises the position by sizeY and uses a bottom-left pivot so the panel grows
			// upward; otherwise the top-left pivot hangs it below pos.
			Vector2 realPos = isUp ? pos + new Vector2(0, sizeY) : pos;
			_obj?.SetAnchoredPos(realPos);
			_obj.GetRectrf().pivot = new Vector2(0, isUp ? 0 : 1);   //枢轴

		}

		/// <summary>
		/// 设置菜单宽度
		/// </summary>
		/// <param name="sizeX"></param>
		public void SetSizeX(float sizeX)
		{
			_obj?.SetSizeDeltaX(sizeX);
		}

		/// <summary>
		/// 设置显示状态
		/// </summary>
		/// <param name="show"></param>
		public void Show(bool show = true)
		{
			_obj?.SetActive(show);
		}
		/// <summary>
		/// 获取菜单对象
		/// </summary>
		/// <param name="i"></param>
		/// <returns></returns>
		private SingleScroll GetScroll(int i)
		{
			if (i >= _scrollList.Count)
			{
				// The lambda captures this column's index i, so clicks report the level they came
				// from.
				GameObject go = UnityEngine.Object.Instantiate(_item);
				go.SetActive(true);
				go.SetParent(_obj, false);
				SingleScroll scroll = new SingleScroll(go)
				{
					OnClick = data =>
					{
						OnClickScroll(i, data);
					}
				};
				_scrollList.Add(scroll);
			}
			return _scrollList[i];
		}
        /// <summary>
        /// 点击事件
        /// </summary>
        /// <param name="i"></param>
        /// <param name="data"></param>
        private void OnClickScroll(int i, MenuData data)
		{
			OnClick?.Invoke(i, data);
			if (i == _count - 1)
			{
				_obj.SetActive(false);
				ClickHide.Inst.Clear();
				return;
			}

			SetScroll(data.ChildList, i + 1);
			for (int j = i + 2; j < _scrollList.Count; j++)
			{
				_scrollList[j].Show(false);
			}
		}
		/// <summary>
		/// 释放
		/// </summary>
		public void Dispose()
		{
			foreach (var scroll in _scrollList)
			{
				scroll.Disponse();
			}
			_scrollList.Clear();
		}
	}
}
