/*
 * Marks which axis, X or Y, an image-cutting drag follows, or none.
 */
namespace Assets.QuateDor.ZHouse.View.CutImage
{
    public enum DragType
    {
        None,
        AxisX,
        AxisY
    }
}
