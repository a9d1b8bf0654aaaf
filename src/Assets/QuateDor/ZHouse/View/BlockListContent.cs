/*
 * Holds the labels for putting an item on and off the shelf.
 */
namespace Assets.QuateDor.ZHouse.View
{
    public class BlockListContent
    {
        public const string Upper = "上架";
        public const string Lower = "下架";
    }
}
