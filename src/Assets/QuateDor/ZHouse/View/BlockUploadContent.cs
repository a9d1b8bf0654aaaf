/*
 * Progress messages shown during a model upload: creating the task, uploading, processing, sending
 * to the server, and done.
 */
namespace Assets.QuateDor.ZHouse.View
{
    public class BlockUploadContent
    {
        public const string CreateUuid = "创建任务...";
        public const string LoadModel = "上传模型中...";
        public const string CompressModel = "处理模型中...";
        public const string UploadServer = "正在上传服务器...";
        public const string Finish = "完成";
    }
}
