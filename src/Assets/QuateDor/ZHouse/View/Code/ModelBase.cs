/*
 * A base for controller state objects; `Reset` is an empty override point.
 */
namespace Assets.QuateDor.ZHouse.View.Code
{
    public class ModelBase
    {
        public ModelBase()
        {
        }

        public virtual void Reset()
        {
        }
    }
}
