/*
 * Pop-up confirmation dialog that lays itself out from a MsgBoxParam and runs the matching
 * callback when a button is clicked. OnOpen caches the background, its icon and the background
 * button, so Display is called on a view that has already been opened, as
 * ViewManager.OpenView<MsgBoxView>() returns it. Display writes the texts, sizes the body and
 * window, loads the icon, registers the background click and, for Confirm boxes, hides the cancel
 * button. OnClick then runs the stored ok or cancel action before closing, and opening and closing
 * scale the background between half and full size.
 */
using Assets.QuateDor.ZHouse.View.Code;
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using QuateDor.ZHouse;
using QuateDor.ZHouse.Unity;


namespace Assets.QuateDor.ZHouse.View.MsgBox
{
    public class MsgBoxView : ViewBase
    {
        private Transform _icon;
        private RectTransform _rectTransform;
        private Transform _closeObj;
        private Action _onOk;
        private Action _onCancel;
        public MsgBoxView()
            : base(ViewLayer.PopUp, ViewMode.None)
		{

        }

        protected override void OnOpen()
        {
            _closeObj = GetChildComponent<Transform>(ViewObj, "BtnBg");
            _rectTransform = GetChildComponent<RectTransform>(ViewObj, "Background");
            _icon = _rectTransform.Find("Icon");
        }
		
        /// <summary>
        /// 显示信息
        /// </summary>
        /// <param name="content">Content.</param>
        /// <param name="ok">Ok.</param>
        /// <param name="cancel">Cancel.</param>
        public void Display(string content, Action ok, Action cancel = null)
		{
			MsgBoxParam param = new MsgBoxParam(content);
			Display(param, ok, cancel);
		}

		public void Display(string title, string content, Action ok, Action cancel = null)
		{
			MsgBoxParam param = new MsgBoxParam(title, content);
			Display(param, ok, cancel);
		}

		/// <summary>
		/// Single-button variant: okStr labels the only button and a background click closes the
		/// box.
		/// </summary>
		public void Display(string content, Action ok, string okStr)
		{
			MsgBoxParam param = new MsgBoxParam(content, MsgBoxType.Confirm, okStr, string.Empty, true);
			Display(param, ok);
		}

		public void Display(MsgBoxParam param, Action ok,Action cancel = null)
		{
            _rectTransform.anchoredPosition = new Vector2(0, param.VerticalOffsetY);
            RectTransform contentRect= GetChildComponent<RectTransform>(_rectTransform.gameObject, "Content");
            // Body height is 120 without a title and 80 with one; a shown icon sets it to 110,
            // overriding both.
            contentRect.SetSizeDeltaY((string.IsNullOrEmpty(param.Title))?120:80);
            SetText(_rectTransform.gameObject, "Title", param.Title); 
            SetText(_rectTransform.gameObject, "Content", param.Content,param.FontSize);
			SetText(_rectTransform.gameObject, "BtnOk/Text", param.OkStr);
			SetText(_rectTransform.gameObject, "BtnCancle/Text", param.CancelStr);
            // Kept until the next Display; OnClick reads them when a button is pressed.
            _onOk = ok;
            _onCancel = cancel;
            _icon.gameObject.SetActive(param.IconName != string.Empty);
            if (param.IconName != string.Empty)
            {
                contentRect.SetSizeDeltaY(110f);
                GetChildComponent<Image>(_rectTransform.gameObject, "Icon").sprite = Manager.ResourceManager.LoadViewUI<Sprite>("MsgBox/" + param.IconName);
            }
            // The two window heights come from MsgBoxContent, one for boxes with an icon and one
            // without.
            float height = param.IconName == string.Empty ? MsgBoxContent.WindowHeightNoIcon : MsgBoxContent.WindowHeightWithIcon;
            _rectTransform.sizeDelta = new Vector2(_rectTransform.sizeDelta.x, height);
            // When ClickBgClose is false, this method registers no click event on the background
            // button.
            if (param.ClickBgClose)
            {
                AddClickEvent(_closeObj.gameObject);
            }
            // Confirm boxes hide the separator line and the cancel button and move OK to x = -80.
            if (param.BoxType == MsgBoxType.Confirm)
            {
                GetChildComponent<Transform>(_rectTransform.gameObject, "Line1").gameObject.SetActive(false);
                GetChildComponent<Transform>(_rectTransform.gameObject, "BtnCancle").gameObject.SetActive(false);
                GetChildComponent<RectTransform>(_rectTransform.gameObject, "BtnOk").anchoredPosition = new Vector2(-80f, 0);
            }
        }

        protected override void FadeInAnim()
        {
            base.FadeInAnim();
            // Starts at half scale so the tween grows it to full size over AnimTime.
            _rectTransform.localScale = Vector3.one * 0.5f;
            _rectTransform.DOScale(Vector3.one, AnimTime);
        }

        protected override void FadeOutAnim(DG.Tweening.TweenCallback finish)
        {
            base.FadeOutAnim(finish);
            // Shrinks back to half scale over the same AnimTime while the base fade-out runs.
            _rectTransform.DOScale(Vector3.one * 0.5f, AnimTime);
        }

        protected override void OnClick(GameObject go)
        {
            // Dispatches on the clicked object's name, so the prefab's button names must match
            // these strings exactly, including "BtnCancle".
            switch (go.name)
            {
                case "BtnOk":
                    // For both buttons the callback runs before Close; a background click only
                    // closes.
                    if (_onOk != null)
                        _onOk();
                    Close();
                    break;
                case "BtnCancle":
                    if (_onCancel != null)
                        _onCancel();
                    Close();
                    break;
                case "BtnBg":
                    Close();
                    break;
            }
        }
    }
}
