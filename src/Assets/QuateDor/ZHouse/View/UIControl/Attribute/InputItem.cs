/*
 * A text input field whose StringValue follows every edit through onValueChanged, while OnEndEdit
 * lets the owner react when editing ends.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.QuateDor.ZHouse.View.UIControl.Attribute
{
    public class InputItem : AttributeItem
    {
        readonly InputField _input;

		public System.Action<string> OnEndEdit;

        public InputItem(GameObject go, string attName, string text) : base(go)
        {
            _input = go.transform.Find("Input").GetComponent<InputField>();
            InputTips = "请输入" + attName;

            _input.onValueChanged.AddListener(OnValueChanged);
			_input.onEndEdit.AddListener(OnValueEnd);
            // Setting the text may raise onValueChanged, and StringValue is also set directly, so
            // it holds the initial text either way.
            _input.text = text;
            StringValue = text;
        }

        /// <summary>
        /// Goes through the input field, so StringValue is updated by OnValueChanged.
        /// </summary>
        public void SetData(string data)
        {
            _input.text = data;
        }

        void OnValueChanged(string value)
        {
            StringValue = value;
        }

		void OnValueEnd(string value)
		{
			OnEndEdit?.Invoke(value);
		}

        public override void Dispose()
        {
            base.Dispose();
            // Removes all listeners, including any added outside this class.
            _input.onValueChanged.RemoveAllListeners();
			_input.onEndEdit.RemoveAllListeners();
        }
    }
}
