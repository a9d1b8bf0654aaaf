using Assets.QuateDor.ZHouse.Common;
using Assets.QuateDor.ZHouse.View.UIControl.Scroll;
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Assets.QuateDor.ZHouse.View.UIControl.Attribute
{
	/// <summary>
	/// Multi-select tag field; the chosen tag names joined with "/" become both the label and
	/// StringValue.
	/// </summary>
	public class TagItem : SelectItem
	{
		private TagList _tagList;
		private readonly SelectScroll _scroll;
		private readonly List<SelectData> _selectList;
		private readonly List<SelectData> _selectedList;

		public TagItem(GameObject go, string tagName, SelectScroll scroll) : base(go)
		{
			_scroll = scroll;
			InputTips = $"请选择{tagName}";
			_selectList = new List<SelectData>();
			_selectedList = new List<SelectData>();
		}
		
		/// <summary>
		/// 设置标签数据
		/// </summary>
		/// <param name="tagData"></param>
		/// <param name="chosen"></param>
		public void SetData(TagList tagData, TagList chosen = null)
		{
			_tagList = tagData;
			_selectList.Clear();
			// With no tags, _selectList stays empty and the scroll and label are cleared.
			foreach (var data in tagData.modelRefTagDTOList ?? new List<TagData>())
			{
				SelectData select = new SelectData()
				{
					code = data.tagInfoId,
					isSelected = IsSelect(data.tagInfoId, chosen),
					name = data.tagValue
				};
				_selectList.Add(select);
			}

			_scroll.SetData(_selectList);
			// Refreshes the label from any preselected tags without the user opening the list.
			OnSelect();
		}

		/// <summary>
		/// A category without the tag group greys the row out; otherwise the chosen options of the
		/// group are preselected.
		/// </summary>
		public void SetGroup(List<TagList> groups, string tagId, List<TagList> chosen)
		{
			TagList group = groups == null ? null : groups.Find(o => o != null && o.tagInfoId == tagId);
			if (group == null)
			{
				Disable();
				return;
			}
			Enable();
			SetData(group, chosen == null ? null : chosen.Find(o => o != null && o.tagInfoId == tagId));
		}

		private int IsSelect(string id, TagList chosen)
		{
			if (chosen?.modelRefTagDTOList != null)
			{
				var data = chosen.modelRefTagDTOList.Find(c => c.tagInfoId == id);
				// Returns 1 when id appears in chosen and 0 otherwise, matching
				// SelectData.isSelected.
				return data == null ? 0 : 1;
			}
			else
			{
				return 0;
			}
		}

		protected override void ShowList()
		{
			if (_scroll.IsShow)
			{
				return;
			}
			base.ShowList();
			_scroll.SetSizeX(_size.x);
			_scroll.SetData(_selectList);
			_scroll.Show();
			_scroll.SetPos(_pos);
			_scroll.OnSelect = OnSelect;
		}

		private void OnSelect()
		{
			// The field's own options, so chips the scroll hid for a shorter list add nothing.
			var list = _selectList.FindAll(o => o.isSelected == 1);
			_selectedList.Clear();
			_selectedList.AddRange(list);
			string str = string.Empty;
			foreach (var data in list)
			{
				str += data.name + "/";
			}
			// Drops the trailing slash, e.g. "A/B/" becomes "A/B"; with nothing selected str stays
			// empty and the prompt shows.
			if (str.Length > 1)
			{
				str = str.Remove(str.Length - 1);
				
			}
			SetText(str);
			StringValue = str;
		}

		public TagList GetTagData()
		{
			// A disabled field or an empty selection gives null rather than an empty list.
			if (!IsFixed)
			{
				return null;
			}
			if (_selectedList.Count == 0)
			{
				return null;
			}
			// t is a copy of _tagList, so the group's own modelRefTagDTOList keeps every tag.
			TagList t = new TagList { tagInfoId = _tagList.tagInfoId, tagName = _tagList.tagName, tagCode = _tagList.tagCode, tagValue = _tagList.tagValue };
			List<TagData> list = new List<TagData>();
			foreach (SelectData data in _selectedList)
			{
				if (data.isSelected == 1)
				{
					list.Add(new TagData
					{
						tagInfoId = data.code,
						tagValue = data.name
					});
				}
			}

			t.modelRefTagDTOList = list;

			return t;
		}
	}
}
