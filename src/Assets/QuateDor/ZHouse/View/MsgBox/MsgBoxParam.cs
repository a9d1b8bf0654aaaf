/*
 * Holds the options for one MsgBoxView dialog: box type, title, body, button labels, icon name,
 * vertical offset, whether a background click closes it, and body font size. The constructors only
 * set different subsets; every field a constructor skips keeps its initializer, so a box is
 * two-button, untitled, closable from the background and 24-point unless told otherwise.
 */
namespace Assets.QuateDor.ZHouse.View.MsgBox
{
    //不要在单词中间用下划线
    public class MsgIconName
    {
        /// <summary>
        /// Appended to "MsgBox/" by the view to load the icon sprite.
        /// </summary>
        public const string DeleteIcon = "delete";
        public const string ClearIcon = "";
    }

    public class MsgBoxParam
    {
		public MsgBoxType BoxType = MsgBoxType.ConfirmAndCancel;
		public string Title = string.Empty;
		public string Content;
		public string OkStr = "确定";
		public string CancelStr = "取消";
        /// <summary>
        /// The view shows and loads an icon only when this is not empty, and then uses the taller
        /// window height.
        /// </summary>
        public string IconName = string.Empty;
        /// <summary>
        /// Becomes the dialog background's anchored y, so 0 keeps the box at its anchor.
        /// </summary>
        public float VerticalOffsetY;
        public bool ClickBgClose = true;
        public int FontSize = 24;
        

        public MsgBoxParam(string content)
        {
            Content = content;
        }

        public MsgBoxParam(string title, string content)
        {
            Title = title;
            Content = content;
        }

		public MsgBoxParam(string title, string content, MsgBoxType type)
		{
			BoxType = type;
			Title = title;
			Content = content;
		}

		public MsgBoxParam(string content, MsgBoxType type)
		{
			BoxType = type;
			Content = content;
		}

		public MsgBoxParam(string title, string content, MsgBoxType type, string okStr, string cancelStr)
		{
			Title = title;
			BoxType = type;
			Content = content;
			OkStr = okStr;
			CancelStr = cancelStr;
		}

		/// <summary>
		/// MsgBoxView's single-button Display overload builds its param through this constructor
		/// with MsgBoxType.Confirm and an empty cancel label.
		/// </summary>
		public MsgBoxParam(string content, MsgBoxType type, string okStr, string cancelStr, bool clickBgClose = true)
		{
			ClickBgClose = clickBgClose;
			BoxType = type;
			Content = content;
			OkStr = okStr;
			CancelStr = cancelStr;
		}

        /// <summary>
        /// This overload is only chosen when a font size is passed; without one the overload above
        /// is used.
        /// </summary>
        public MsgBoxParam(string content, MsgBoxType type, string okStr, string cancelStr,int fontSize, bool clickBgClose = true)
        {
            ClickBgClose = clickBgClose;
            BoxType = type;
            Content = content;
            OkStr = okStr;
            CancelStr = cancelStr;
            FontSize = fontSize;
        }
    }
}
