/*
 * Error texts for texture detail uploads when getting a uuid, uploading the large image or
 * uploading the icon fails.
 */
namespace Assets.QuateDor.ZHouse.View
{
    public class TilingDetailContent
    {
        public const string GetUuidFail = "获取uuid失败";
        public const string UploadImageFail = "上传大图失败";
        public const string UploadIconFail = "上传icon失败";
    }
}
