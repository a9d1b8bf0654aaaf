/*
 * Shared placeholder labels for "please enter", "please select" and "all".
 */
namespace Assets.QuateDor.ZHouse.View
{
    public class CommonContent
    {
        public const string PlsInput = "请输入";
        public const string PlsSelect = "请选择";
        public const string All = "全部";
    }
}
