/*
 * A lazily created singleton controller paired with a lazily created model. Static fields belong
 * to each closed generic type, so every controller/model pair has its own instance and model,
 * created on first access.
 */
namespace Assets.QuateDor.ZHouse.View.Code
{
    public abstract class ControlBase<T, TM> where T : new() where TM : ModelBase, new()
    {
        private static T _instance;
        public static T Inst
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new T();
                }
                return _instance;
            }
        }
        private static TM _model;
        public static TM Model
        {
            get
            {
                // The model is created independently of `Inst`, so `Model` can be read without the
                // controller ever being built.
                if (_model == null)
                {
                    _model = new TM();
                }
                return _model;
            }
        }

        protected ControlBase()
        {
        }

        public virtual void Dispose()
        {
        }
    }
}
