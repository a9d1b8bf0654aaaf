/*
 * Wraps one row of a menu column: SetData shows the entry's name and an optional arrow, and a
 * click passes the bound MenuData to OnClick.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using QuateDor.ZHouse.Unity.Common;

namespace Assets.QuateDor.ZHouse.View.UIControl.Scroll
{
	public class MenuItem
	{
		public Action<MenuData> OnClick;
		private MenuData _data;
		private Text _text;
		private GameObject _arrow;
		private GameObject _obj;
		public MenuItem(GameObject go)
		{
			_obj = go;
			_text = go.transform.Find("Text").GetComponent<Text>();
			_arrow = go.transform.Find("Arrow").gameObject;

			go.Get<ClickListener>().OnClick = o => OnClick?.Invoke(_data);
		}
		/// <summary>
		/// 设置菜单数据
		/// </summary>
		/// <param name="data"></param>
		/// <param name="showArrow"></param>
		public void SetData(MenuData data, bool showArrow)
		{
			// MenuData declares no Equals override, so this is a reference check; rebinding the
			// same object returns early and leaves the arrow as it was.
			if (data.Equals(_data))
			{
				return;
			}
			_data = data;
			_text.text = _data.Name;
			_arrow.SetActive(showArrow);
		}
        /// <summary>
        /// 是否显示
        /// </summary>
        /// <param name="show"></param>
        public void Show(bool show = true)
		{
			_obj?.SetActive(show);
		}
		/// <summary>
		/// 释放事件
		/// </summary>
		public void Dispose()
		{
			OnClick = null;
		}
	}
}
