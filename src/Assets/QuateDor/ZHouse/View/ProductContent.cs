/*
 * Product editing messages: deleting a custom attribute, the empty and ten-item limit errors, the
 * product name label, and prompts for the public area.
 */
namespace Assets.QuateDor.ZHouse.View
{
    public class ProductContent
    {
        public const string DeleteCustomAttr = "是否删除该自定义属性";

        public const string CustomAttrNotNull = "自定义属性不能为空";

        public const string CustomLimitCount = "自定义属性不能超过10个";

        public const string ProductName = "商品名称";

        public const string PublicAreaTips = "选择公开区域";

        public const string NoCity = "没有城市可以公开";
    }
}
