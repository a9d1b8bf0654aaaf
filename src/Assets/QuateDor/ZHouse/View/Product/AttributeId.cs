/*
 * Holds fixed attribute id strings that the product code compares with attributeId values to pick
 * out the classify, brand and size attributes.
 */
namespace Assets.QuateDor.ZHouse.View.Product
{
    public class AttributeId
    {
        public const string ClassifyAttrId = "f260cad68d3d442397839627aff8f8d5";
        public const string BrandAttrId = "657bf561825f41f7badcb907b6b1dcb6";

        public const string SizeAttrId = "bbe7c1cb91b44313a28b6976f6602a91";

        public const string AddressId = "aee9b3cf6b094198b162f54098dfa9a2";
    }
}
