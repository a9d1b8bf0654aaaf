/*
 * Help tips for address entry, missing brands, the product card switch and publishing to the
 * public model library, plus the add and edit product headings.
 */
namespace Assets.QuateDor.ZHouse.View
{
    public class TipsContent
    {
        public const string InputAddress = "请填写您门店或企业的详细地址，建议在地图软件中复制可搜索定位到的准确地址信息";
        public const string InputBrand = "如果没有找到您所需要的品牌,请联系我们4000-000-000进行添加,也可以选择自定义添加";
        public const string OpenProduct = "打开和关闭整个App商品信息卡片";
        public const string PublicArea = "公开到知户型app【附近建材】公共模型库，其他设计师可以浏览和使用，有机会产生业务订单";
        public const string AddProduct = "新增商品信息";
        public const string EditProduct = "编辑商品信息";
    }
}
