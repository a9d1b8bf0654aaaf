/*
 * Opens the title bar together with the block list and full-text views. Loads a head image from a
 * URL into a UI Image. Switches the block list between data types, closing and reopening its views
 * only when the type actually changes.
 */
using Assets.QuateDor.ZHouse.Common;
using Assets.QuateDor.ZHouse.Manager;
using Assets.QuateDor.ZHouse.View.UIControl.Attribute;
using QuateDor.ZHouse.Unity.Common;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.QuateDor.ZHouse.View.Title
{
	public class TitleControl : Code.ControlBase<TitleControl, TitleModel>
	{
		public void OpenView()
		{
            ViewManager.Inst.OpenView<TitleView>();

            ViewManager.Inst.OpenView<BlockList.BlockListView>();
            ViewManager.Inst.OpenView<FullText.FullTextView>();
        }

		public void SetHeadImage(string path, Image image)
		{
			if (string.IsNullOrEmpty(path))
			{
				Debug.Log("头像路径为空");
				return;
			}
			if (image == null)
			{
				Debug.Log("image组件为空");
				return;
			}
			// The sprite is assigned later, in the load callback; it covers the whole texture and
			// has a centred pivot.
			ResourceManager.LoadTextureFromUrl(path, (tex) =>
		   {
			   Sprite sp = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
			   image.sprite = sp;
		   });
		}

		public void OpenBlockView(BlockList.DataType type)
		{
			// Asking for the type already shown does nothing, so no views are closed or reopened.
			if (BlockList.BlockListControl.Model.Type == type)
			{
				return;
			}
			ViewManager.Inst.CloseOtherView<TitleView>();
            BlockList.BlockListControl.Model.Type = type;
            ViewManager.Inst.OpenView<BlockList.BlockListView>();
            ViewManager.Inst.OpenView<FullText.FullTextView>();
        }
    }
}
