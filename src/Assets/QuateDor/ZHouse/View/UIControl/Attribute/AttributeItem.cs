/*
 * Base class for a form attribute field. Subclasses set StringValue and InputTips. CheckValue
 * returns the prompt when a required (IsFixed) field is empty, and an empty string when the field
 * is valid or optional.
 */
using UnityEngine;

namespace Assets.QuateDor.ZHouse.View.UIControl.Attribute
{
    public class AttributeItem
    {
        protected GameObject Obj;
        public string StringValue { get; protected set; } = string.Empty;

        protected string InputTips;
        public bool IsFixed = true;

        public AttributeItem(GameObject go)
        {
            Obj = go;
        }

        public string CheckValue()
        {
            if (IsFixed == false)
            {
                return string.Empty;
            }
            if (string.IsNullOrEmpty(StringValue))
            {
                return InputTips;
            }

            return string.Empty;
        }

        public virtual void Dispose()
        {
        }
    }
}
