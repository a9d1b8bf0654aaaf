namespace QuateDor.ZHouse.Unity.Common
{
    /// <summary>
    /// One shared instance of a plain class, created on first use.
    /// </summary>
    public class Singleton<T> where T : class, new()
    {
        private static T _inst;

        public static T Inst
        {
            get
            {
                if (_inst == null)
                    _inst = new T();
                return _inst;
            }
        }
    }
}
