/*
 * Drives a two-level material picker field. SetData groups material records into first-class menus
 * whose children are second-class entries, and shows the current choice as first/second. Opening
 * the field hands that tree to the shared MenuScroll. A pick in the second column, or a click
 * outside, writes the code to StringValue, closes the list and raises OnSelect.
 */
using Assets.QuateDor.ZHouse.Common;
using Assets.QuateDor.ZHouse.View.UIControl.Scroll;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.QuateDor.ZHouse.View.UIControl.Attribute
{
	public class MaterialItem : SelectItem
	{
		private readonly MenuScroll _scroll;
		private List<MenuData> _menuList;
		private List<MaterialData> _materialList;
		public Action OnSelect;

		public MaterialItem(GameObject go, MenuScroll scroll) : base(go)
		{
			_scroll = scroll;
			InputTips = "请选择材质";
		}

		/// <summary>
		/// 设置材质球数据
		/// </summary>
		/// <param name="code"></param>
		/// <param name="materialList"></param>
		public void SetData(string code, List<MaterialData> materialList)
		{
			_materialList = materialList;
			SelectMaterial(code);
			_menuList = new List<MenuData>();
			foreach (var data in materialList)
			{
				// Groups by first-class name: Wood/Oak, Wood/Pine and Metal/Steel give two top
				// entries, Wood with two children and Metal with one. Each top entry's Code is
				// that of the first material in its group.
				MenuData fir = _menuList.Find(o => o.Name == data.firstClassName);
				if (fir == null)
				{
					fir = new MenuData()
					{
						ChildList = new List<MenuData>(),
						Code = data.materialBallCode,
						Name = data.firstClassName
					};
					_menuList.Add(fir);
				}

				MenuData sec = new MenuData()
				{
					Code = data.materialBallCode,
					Name = data.secondClassName
				};
				fir.ChildList.Add(sec);
			}
		}

		/// <summary>
		/// 选择材质
		/// </summary>
		/// <param name="code"></param>
		private void SelectMaterial(string code)
		{
			StringValue = code;
			if (string.IsNullOrEmpty(code))
			{
				SetText(string.Empty);
				return;
			}

			MaterialData data = _materialList.Find(o => o.materialBallCode == code);
			SetText(data == null ? string.Empty : data.firstClassName + "/" + data.secondClassName);
		}

		protected override void ShowList()
		{
			if (_scroll.IsShow)
			{
				return;
			}
			base.ShowList();
			_scroll.SetSizeX(_size.x);
			_scroll.SetData(_menuList, 2);
			_scroll.OnClick = OnClick;
			_scroll.Show();
			_scroll.SetPos(_pos);
		}

		private void OnClick(int i, MenuData data)
		{
			// A level 0 click only expands the second column and is ignored here; -1 clears the
			// choice.
			switch (i)
			{
				case -1: //点击空白区域
				case 1: //点击材质名
					SelectMaterial(i == -1 ? string.Empty : data.Code);
					HideList();
					OnSelect?.Invoke();
					break;
			}
		}

		public override void Dispose()
		{
			base.Dispose();
			_scroll.Dispose();
		}
	}
}
