/*
 * Backs one toggle chip in a SelectScroll. SetData binds a SelectData, sizes the chip to its text
 * and draws the selected or plain look, and a click flips the state. Selection is written back
 * into the bound SelectData's isSelected as 1 or 0, so the list that owns the data sees each
 * change.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using QuateDor.ZHouse.Unity.Common;

namespace Assets.QuateDor.ZHouse.View.UIControl.Scroll
{
	public class SelectItem
    {
		public Action<SelectItem> OnClick;
		private bool _isSelect;
		private SelectData _data;
		private GameObject _flag;
		private Text _text;
		private GameObject _imgN;
		private GameObject _imgL;
		private GameObject _obj;
		public float Width;

		public SelectItem(GameObject obj)
		{
			_obj = obj;
			_flag = obj.transform.Find("flag").gameObject;
			_text = obj.transform.Find("Text").GetComponent<Text>();
			_imgL = obj.transform.Find("L").gameObject;
			_imgN = obj.transform.Find("N").gameObject;

			// Each click flips the state and asks for the event, which Select raises only when the
			// state actually changes.
			_obj.Get<ClickListener>().OnClick = (go) => Select(!_isSelect, true);
		}
        /// <summary>
        /// 当前数据
        /// </summary>
        public SelectData Data => _data;
        /// <summary>
        /// 是否选中状态
        /// </summary>
        public bool IsSelect => _isSelect;
        /// <summary>
        /// 设置数据
        /// </summary>
        /// <param name="data"></param>
        public void SetData(SelectData data)
		{
			_data = data;
			_text.text = data.name;
			// Takes the state from the data without raising OnClick.
			_isSelect = data.isSelected.Equals(1);
			Selected(_isSelect);
			// Adds 24 units of padding to the text width: text 60 wide gives a chip 84 wide, which
			// SelectScroll uses for wrapping.
			Width = _text.preferredWidth + 24;
			_obj.SetSizeDeltaX(Width);
		}
        /// <summary>
        /// 设置位置
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        public void SetAnchoredPos(float x, float y)
        {
			_obj?.SetAnchoredPos(x, y);
		}
        /// <summary>
        /// 设置显示状态
        /// </summary>
        /// <param name="isShow"></param>
        public void Show(bool isShow = true)
        {
			_obj?.SetActive(isShow);
		}
        /// <summary>
        /// 选中事件
        /// </summary>
        /// <param name="select"></param>
        /// <param name="sendEvent"></param>
        public void Select(bool select, bool sendEvent = false)
		{
			if (_isSelect == select)
			{
				return;
			}
			_isSelect = select;
			Selected(select);

			if (sendEvent)
			{
				OnClick?.Invoke(this);
			}
		}
        /// <summary>
        /// 选中
        /// </summary>
        /// <param name="select"></param>
        private void Selected(bool select)
		{
			// _data refers to the caller's object, so this change is seen by whoever holds it.
			_data.isSelected = select ? 1 : 0;
			_flag.SetActive(select);
			_text.color = !select ? new Color32(0x99, 0x99, 0x99, 0xff) : new Color32(0xf3, 0x6b, 0x17, 0xff);
			_imgL.SetActive(select);
			_imgN.SetActive(!select);
		}
	}
}
