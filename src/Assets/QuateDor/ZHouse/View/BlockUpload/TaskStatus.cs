/*
 * Tracks an upload task's stage: waiting, started or finished.
 */
namespace Assets.QuateDor.ZHouse.View.BlockUpload
{
    public enum TaskStatus
    {
        Waiting,
        Start,
        Finish
    }
}
