// Stand-in for the Unity engine: UnityEngine.UI.Selectable, Button, Toggle, ToggleGroup, InputField and Slider.
// Clicks arrive through ExecuteEvents (IPointerClickHandler); values follow Unity's rules.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        [SerializeField] private bool m_Interactable = true;

        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }

        // Like Unity, a CanvasGroup above with interactable off makes the control not interactable.
        public virtual bool IsInteractable()
        {
            if (!m_Interactable) return false;
            for (var t = transform; t != null; t = t.parent)
            {
                var g = t.GetComponent<CanvasGroup>();
                if (g != null && !g.interactable) return false;
            }
            return true;
        }
    }

    public class Button : Selectable
    {
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        public class ToggleEvent : UnityEvent<bool> { }

        [SerializeField] private bool m_IsOn;
        [SerializeField] private ToggleGroup m_Group;
        public ToggleEvent onValueChanged = new ToggleEvent();

        public ToggleGroup group { get { return m_Group; } set { m_Group = value; } }

        // onValueChanged fires only on a change. In a group the others go off when this one goes on,
        // and the last one on stays on when the group does not allow switching off.
        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn == value) return;
                bool inGroup = m_Group != null && IsActive();
                if (!value && inGroup && !m_Group.allowSwitchOff && !m_Group.AnyOtherOn(this)) return;
                m_IsOn = value;
                if (value && inGroup) m_Group.TurnOthersOff(this);
                onValueChanged.Invoke(m_IsOn);
            }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (IsActive() && IsInteractable()) isOn = !isOn;
        }
    }

    // The group's toggles are the active toggles in the group's hierarchy whose group is this one.
    public class ToggleGroup : UIBehaviour
    {
        [SerializeField] private bool m_AllowSwitchOff;

        public bool allowSwitchOff { get { return m_AllowSwitchOff; } }

        private Toggle[] Members()
        {
            var top = transform;
            while (top.parent != null) top = top.parent;
            return Array.FindAll(top.GetComponentsInChildren<Toggle>(true), t => t.group == this && t.IsActive());
        }

        internal bool AnyOtherOn(Toggle toggle)
        {
            return Array.Exists(Members(), t => t != toggle && t.isOn);
        }

        internal void TurnOthersOff(Toggle toggle)
        {
            foreach (var t in Members())
                if (t != toggle && t.isOn) t.isOn = false;
        }
    }

    public class InputField : Selectable
    {
        public class OnChangeEvent : UnityEvent<string> { }
        public class SubmitEvent : UnityEvent<string> { }

        [SerializeField] private string m_Text = "";
        [SerializeField] private Graphic m_Placeholder;
        [SerializeField] private OnChangeEvent m_OnValueChanged = new OnChangeEvent();
        [SerializeField] private SubmitEvent m_OnEndEdit = new SubmitEvent();

        public Graphic placeholder { get { return m_Placeholder; } set { m_Placeholder = value; } }
        public OnChangeEvent onValueChanged { get { return m_OnValueChanged; } }
        public SubmitEvent onEndEdit { get { return m_OnEndEdit; } }

        // The setter fires onValueChanged only on a change.
        public string text
        {
            get { return m_Text; }
            set
            {
                value = value ?? "";
                if (m_Text == value) return;
                m_Text = value;
                m_OnValueChanged.Invoke(value);
            }
        }
    }

    public class Slider : Selectable
    {
        [SerializeField] private float m_MinValue;
        [SerializeField] private float m_MaxValue = 1;
        [SerializeField] private float m_Value;

        public float minValue { set { m_MinValue = value; m_Value = Clamp(m_Value); } }
        public float maxValue { set { m_MaxValue = value; m_Value = Clamp(m_Value); } }
        public float value { get { return m_Value; } set { m_Value = Clamp(value); } }

        private float Clamp(float v)
        {
            return Math.Min(Math.Max(v, Math.Min(m_MinValue, m_MaxValue)), Math.Max(m_MinValue, m_MaxValue));
        }
    }
}
