/*
 * Tells list entries that are textures (tiling) apart from model blocks.
 */
namespace Assets.QuateDor.ZHouse.View.BlockList
{
    public enum DataType
    {
        Tiling, // 贴图
        Block, // 模型
    }
}
