/*
 * Fixed tag identifiers for the color and style tag groups.
 */
namespace Assets.QuateDor.ZHouse.View
{
    public class TagId
    {
        public const string Color = "6b932307532f4dfba59ca9186a80e9ef"; // 颜色
        public const string Style = "432f0ebbf63147ed9c79096b96feffbd"; // 风格
    }
}
