/*
 * Holds the text shown when no model has been uploaded.
 */
namespace Assets.QuateDor.ZHouse.View
{
    public class AdjustTextureContent
    {
        public const string NoModel = "未上传模型";
    }
}
