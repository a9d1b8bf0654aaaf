/*
 * Holds one menu entry; ChildList holds the next column's entries.
 */
using System.Collections.Generic;

namespace Assets.QuateDor.ZHouse.View.UIControl.Scroll
{
	public class MenuData
	{
		public string Id;
		public string Code;
		public string Name;
		public List<MenuData> ChildList;
	}
}
