/*
 * Loading text shown while the brand list is fetched.
 */
namespace Assets.QuateDor.ZHouse.View
{
    public class LoadingContent
    {
        public const string GetBrandList = "获取品牌列表";
    }
}
