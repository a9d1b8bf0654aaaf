/*
 * Fills one column of the cascading menu with MenuItem rows. It reuses pooled rows by index,
 * creates new ones from the Item template under Viewport/Content, and hides surplus rows. Position
 * and width are set by the owner through SetPosX and SetWidth.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.QuateDor.ZHouse.View.UIControl.Scroll
{
	public class SingleScroll
	{
		public Action<MenuData> OnClick;
		private GameObject _obj;
		private List<MenuItem> _itemList;

		public SingleScroll(GameObject go)
		{
			_obj = go;
			_itemList = new List<MenuItem>();
		}

		/// <summary>
		/// 是否显示
		/// </summary>
		public bool IsShow => _obj.activeSelf;

		/// <summary>
		/// 设置菜单横坐标
		/// </summary>
		/// <param name="x"></param>
		public void SetPosX(float x)
		{
			_obj.GetRectrf()?.SetAnchoredPosX(x);
		}

		/// <summary>
		/// 设置菜单宽度
		/// </summary>
		/// <param name="width"></param>
		public void SetWidth(float width)
		{
			_obj.GetRectrf()?.SetSizeDeltaX(width);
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
		/// 设置菜单数据
		/// </summary>
		/// <param name="dataList"></param>
		public void SetData(List<MenuData> dataList, bool showArrow = false)
		{
			Transform parent = _obj.transform.Find("Viewport/Content");
			GameObject item = parent.Find("Item").gameObject;
			for (int i = 0; i < dataList.Count; i++)
			{
				MenuData data = dataList[i];
				MenuItem menuItem = null;
				if (i < _itemList.Count)
				{
					menuItem = _itemList[i];
				}
				else
				{
					GameObject go = UnityEngine.Object.Instantiate(item);
					go.name = i.ToString();
					go.SetParent(parent, false);
					// The current OnClick delegate is copied into each new row, so rows built
					// before a later OnClick change keep the old handler.
					menuItem = new MenuItem(go) { OnClick = OnClick };
					_itemList.Add(menuItem);
				}
				menuItem.SetData(data, showArrow);
				menuItem.Show();
			}

			// Rows past the list stay pooled and hidden; an empty list hides them all.
			for (int i = dataList.Count; i < _itemList.Count; i++)
			{
				_itemList[i].Show(false);
			}
		}

		public void Disponse()
		{
			foreach (var menuItem in _itemList)
			{
				menuItem.Dispose();
			}
			_itemList.Clear();
		}
	}
}
