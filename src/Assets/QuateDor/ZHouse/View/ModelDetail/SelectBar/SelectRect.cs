/*
 * Acts as a dropdown field: its own Toggle opens and closes a SelectBar listing AttList, and a
 * picked row becomes the shown text and CurModelAttribute. Opening turns off the other toggles
 * under the same parent, refreshes the bar above or below this field, and subscribes OnSelect. A
 * pick turns this toggle off, which closes the bar through Open, then passes the attribute to
 * OnSelectAction. _toggle is looked up in Awake and wired to Open in AddEvent.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Assets.QuateDor.ZHouse.Common;

namespace Assets.QuateDor.ZHouse.View.ModelDetail.SelectBar
{
    public class SelectRect : BehaviourBase
    {

        public bool OnTop = false;
        public Action<ModelAttType> OnSelectAction;
        public Text SelectContent;
        public Image ShowRow;
        public Text AttNameText;
        public SelectBar SelectBar;
        [HideInInspector]
        public ModelAttTypeList AttList = new ModelAttTypeList();
        public ModelAttType CurModelAttribute;

        private Toggle _toggle;
        /// <summary>
        /// Height given to the bar on every open; only the width follows this field.
        /// </summary>
        private float _barHeight = 140f;
        private bool _isOpen = false;
        private string _text = string.Empty;

        public string Text
        {
            get
            {
                return _text;
            }
            set
            {
                // An unchanged value returns early, so the label and colour are not rewritten.
                if (_text.Equals(value))
                    return;
                _text = value;
                SelectContent.text = string.IsNullOrEmpty(_text) ? "请选择" : _text; 
                // Empty text shows the prompt in light grey (187/255, about 0.73 per channel); a
                // chosen value is shown in dark grey (51/255 = 0.2).
                SelectContent.color = string.IsNullOrEmpty(_text) ? new Color(187, 187, 187, 255) / 255f : new Color(51, 51, 51, 255) / 255f; 
            }
        }

        Vector2 RectPos
        {
            // Below: the bar sits at this field's position minus its own height, e.g. (0,-200)
            // with height 60 gives (0,-260). On top: it is raised by the bar's current height,
            // which Open reads before Refresh resizes the bar.
            get { return OnTop ? transform.GetRectrf().anchoredPosition + new Vector2(0, SelectBar.GetRectrf().sizeDelta.y) : transform.GetRectrf().anchoredPosition - new Vector2(0, transform.GetRectrf().sizeDelta.y); }
        }

        Vector2 RectSize
        {
            get { return new Vector2(transform.GetRectrf().sizeDelta.x, _barHeight); }
        }

        /// <summary>
        /// 属性名称
        /// </summary>
        /// <value>属性名称</value>
        public string AttName
        {
            get { return AttNameText.text; }
            set { AttNameText.text = value; }
        }

        /// <summary>
        /// 1.打开或关闭筛选节句
        /// 2.筛选
        /// </summary>
        /// <param name="isOpen">If set to <c>true</c> is open.</param>
        public void Open(bool isOpen)
        {
            // Repeated toggle events with the same state return here, so the bar is not refreshed
            // twice.
            if (isOpen == _isOpen)
                return;

            _isOpen = isOpen;
            // The ShowRow image is visible only while the list is closed.
            ShowRow.enabled = !isOpen;
            if (isOpen)
            {
                HideAllSelect();
                SelectBar.Refresh(RectPos, RectSize,AttList);
                // Subscribed after Refresh; SelectBar.Open(false) clears it again on close.
                SelectBar.OnSelectLevel = OnSelect;
            }
            SelectBar.Open(isOpen);
        }

        private void HideAllSelect()
        {
            // Searches the whole parent subtree, so toggles of sibling fields and their
            // descendants are included; only this field's own toggle is skipped.
            Toggle[] toggles = transform.parent.GetComponentsInChildren<Toggle>();
            foreach (var toggle in toggles)
            {
                if (toggle == _toggle)
                    continue;
                if (toggle.isOn)
                    toggle.isOn = false;
            }
        }

        /// <summary>
        /// 选中某属性
        /// </summary>
        void OnSelect(GameObject go)
        {
            if (go != null)
            {
                LevelItem attributeItem = go.GetComponent<LevelItem>();
                if (attributeItem != null)
                {
                    Text = attributeItem.LevelName;
                    CurModelAttribute = attributeItem.AttributType;
                    // Turning the toggle off runs Open(false) through its listener, so the bar is
                    // hidden before OnSelectAction runs.
                    _toggle.isOn = false;
                    if (OnSelectAction != null)
                        OnSelectAction(CurModelAttribute);
                }
            }
        }

        protected override void AddEvent()
        {
            base.AddEvent();
            _toggle.onValueChanged.AddListener(this.Open);
        }

        protected override void Awake()
        {
            base.Awake();
            _toggle = GetComponent<Toggle>();
        }

    }
}
