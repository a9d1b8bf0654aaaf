/*
 * Carries the uploaded object's base data to the upload-finished view.
 */
namespace Assets.QuateDor.ZHouse.View.UploadFinish
{
    using Code;
    using Assets.QuateDor.ZHouse.Common;
    public class UploadFinishModel : ModelBase
    {
        public ObjectBaseData BaseData;
    }
}
