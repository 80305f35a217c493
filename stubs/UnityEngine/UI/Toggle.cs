// Stand-in for the Unity engine: UnityEngine.UI.Toggle.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Flips on a left click or submit while active and interactable, and registers with its group
    /// while enabled. Turning it off when no other toggle in the group is on keeps it on, as a
    /// Unity group with allowSwitchOff false does; this stub has no allowSwitchOff.
    /// </summary>
    public class Toggle : Selectable, IPointerClickHandler, ISubmitHandler
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        internal bool m_bIsOn;
        internal ToggleGroup m_group;
        internal ToggleEvent m_onValueChanged = new ToggleEvent();

        public ToggleEvent onValueChanged
        {
            get { return m_onValueChanged; }
            set { m_onValueChanged = value; }
        }

        public bool isOn
        {
            get { return m_bIsOn; }
            set { Set(value); }
        }

        public ToggleGroup group
        {
            get { return m_group; }
            set { SetToggleGroup(value, true); }
        }

        /// <summary>In an active group, turning on turns the others off; the last one on stays on.</summary>
        private void Set(bool value)
        {
            if (m_bIsOn == value)
            {
                return;
            }
            m_bIsOn = value;
            if (m_group != null && m_group.isActiveAndEnabled && IsActive())
            {
                if (m_bIsOn || !m_group.AnyTogglesOn())
                {
                    m_bIsOn = true;
                    m_group.NotifyToggleOn(this);
                }
            }
            m_onValueChanged.Invoke(m_bIsOn);
        }

        private void SetToggleGroup(ToggleGroup newGroup, bool bSetMember)
        {
            if (m_group != null)
            {
                m_group.UnregisterToggle(this);
            }
            if (bSetMember)
            {
                m_group = newGroup;
            }
            if (newGroup != null && IsActive())
            {
                newGroup.RegisterToggle(this);
                if (m_bIsOn)
                {
                    newGroup.NotifyToggleOn(this);
                }
            }
        }

        internal override void EngineOnEnable()
        {
            SetToggleGroup(m_group, false);
        }

        internal override void EngineOnDisable()
        {
            SetToggleGroup(null, false);
        }

        private void InternalToggle()
        {
            if (IsActive() && IsInteractable())
            {
                isOn = !isOn;
            }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left)
            {
                InternalToggle();
            }
        }

        public virtual void OnSubmit(BaseEventData eventData)
        {
            InternalToggle();
        }
    }
}
