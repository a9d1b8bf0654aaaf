/*
 * Base for drop-down attribute fields. Clicking the Input child calls the virtual ShowList, which
 * subclasses extend to open their own list below the field. SetText shows either the chosen text
 * or the grey InputTips placeholder. Enable and Disable switch the field between a clickable state
 * and a greyed, cleared one.
 */
using Assets.QuateDor.ZHouse.Common;
using System;
using UnityEngine;
using UnityEngine.UI;
using QuateDor.ZHouse.Unity.Common;

namespace Assets.QuateDor.ZHouse.View.UIControl.Attribute
{
	public class SelectItem : AttributeItem
	{
		private readonly Text _text;
		private readonly GameObject _arrow;
		protected Vector2 _pos;
		protected Vector2 _size;
		private CanvasGroup _group;
		private Image _input;

		private readonly Color32 _normalColor = new Color32(0xbb, 0xbb, 0xbb, 0xff);
		private readonly Color32 _selectColor = new Color32(0x33, 0x33, 0x33, 0xff);
		public Action<bool> OpenList;
		public SelectItem(GameObject go) : base(go)
		{
			// Anchored position shifted down by the field's height, so subclasses can place their
			// list just under it; _size gives the list its width.
			_pos = go.GetRectrf().anchoredPosition - new Vector2(0, go.GetRectrf().sizeDelta.y);
			_size = go.GetRectrf().sizeDelta;
			GameObject input = go.transform.Find("Input").gameObject;
            _arrow = input.transform.Find("Arrow").gameObject;
			_text = input.transform.Find("Text").GetComponent<Text>();
			_group = go.GetComponent<CanvasGroup>();
			_input = input.GetComponent<Image>();
			input.Get<ClickListener>().OnClick = o => ShowList();
		}

		public void Enable()
		{
			if (_group != null)
			{
				_group.alpha = 1f;
			}
			_input.raycastTarget = true;
			IsFixed = true;
		}

		public void Disable()
		{
			if (_group != null)
			{
				_group.alpha = 0.3f;
			}
			// IsFixed false plus an empty StringValue and label leave nothing to read back from a
			// disabled field.
			IsFixed = false;
			StringValue = string.Empty;
			_input.raycastTarget = false;
			SetText(string.Empty);
		}

		protected virtual void ShowList()
		{
			OpenList?.Invoke(true);
			if (_arrow == null)
			{
				return;
			}
			_arrow.SetLocalAngleZ(180);
		}

		protected virtual void HideList()
		{
			OpenList?.Invoke(false);
			if (_arrow == null)
			{
				return;
			}
			_arrow.SetLocalAngleZ(0);
		}

		protected void SetText(string msg)
		{
			_text.text = string.IsNullOrEmpty(msg) ? InputTips : msg;
			_text.color = string.IsNullOrEmpty(msg) ?_normalColor : _selectColor;
		}
	}
}
