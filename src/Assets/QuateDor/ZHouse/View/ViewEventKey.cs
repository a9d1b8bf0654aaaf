namespace Assets.QuateDor.ZHouse.View
{
    /// <summary>
    /// Event names; senders and listeners must use the same string.
    /// </summary>
    public class ViewEventKey
    {
        public const string OpenFirstCode = "OpenFirstCode"; // 打开一级
        public const string OpenSecendCode = "OpenSecendCode"; // 打开二级
        public const string OpenThirdCode = "OpenThirdCode"; // 打开三级
        public const string UpdataFullText = "UpdataFullText"; // 更新全文检索
    }
}
