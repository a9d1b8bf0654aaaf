namespace Assets.QuateDor.ZHouse.View.UIControl.Scroll
{
	//单个对象
    public class SelectData
    {
		public string name;		//名字
		public string code;     //编码
		/// <summary>
		/// 1 means selected and 0 means not; readers compare against 1.
		/// </summary>
		public int isSelected;  //是否选中
    }
}
