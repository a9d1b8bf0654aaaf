/*
 * Holds a value that calls OnChange with the new value whenever Value is set to something unequal
 * by object.Equals. Setting an equal value does nothing.
 */
using System;

namespace Assets.QuateDor.ZHouse.Common
{
    public struct Attribute<T>
    {
        private T _value;
        public Action<T> OnChange;

        public Attribute(T t = default(T))
        {
            _value = t;
            OnChange = null;
        }

        public T Value
        {
            get { return _value; }
            set
            {
                if (Equals(_value, value))
                    return;
                _value = value;
                if (null == OnChange)
                    return;
                OnChange(value);
            }
        }

        /// <summary>
        /// Writes straight to the field, so no OnChange call follows.
        /// </summary>
        public void SetValue(T v)
        {
            _value = v;
        }

        public void SetDefult()
        {
            _value = default(T);
        }
    }
}
