// Stand-in for Unity's UI Toggle: an on/off control. Setting isOn fires onValueChanged only when
// the value changes; in an active ToggleGroup turning one on turns the others off, and the last one
// on can't be turned off unless the group allows switching off. A left click flips it.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        [SerializeField] private ToggleGroup m_Group;
        [SerializeField] private bool m_IsOn;

        public ToggleEvent onValueChanged = new ToggleEvent();

        public ToggleGroup group
        {
            get { return m_Group; }
            set { SetToggleGroup(value, true); }
        }

        public bool isOn
        {
            get { return m_IsOn; }
            set { Set(value, true); }
        }

        public void SetIsOnWithoutNotify(bool value)
        {
            Set(value, false);
        }

        protected virtual void OnEnable()
        {
            SetToggleGroup(m_Group, false);
        }

        // Leaves the group's list while disabled but keeps the reference, to rejoin on enable.
        protected virtual void OnDisable()
        {
            if (m_Group != null)
            {
                m_Group.UnregisterToggle(this);
            }
        }

        private void SetToggleGroup(ToggleGroup newGroup, bool assign)
        {
            if (m_Group != null)
            {
                m_Group.UnregisterToggle(this);
            }
            if (assign)
            {
                m_Group = newGroup;
            }
            if (newGroup != null && IsActive())
            {
                newGroup.RegisterToggle(this);
                if (m_IsOn)
                {
                    newGroup.NotifyToggleOn(this);
                }
            }
        }

        private void Set(bool value, bool sendCallback)
        {
            if (m_IsOn == value)
            {
                return;
            }
            m_IsOn = value;
            if (m_Group != null && m_Group.isActiveAndEnabled && IsActive())
            {
                if (value)
                {
                    m_Group.NotifyToggleOn(this, sendCallback);
                }
                else if (!m_Group.allowSwitchOff && !m_Group.AnyTogglesOn())
                {
                    // The last toggle on in this group stays on; nothing changed, so nothing fires.
                    m_IsOn = true;
                    return;
                }
            }
            if (sendCallback)
            {
                onValueChanged.Invoke(m_IsOn);
            }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left)
            {
                return;
            }
            if (!IsActive() || !IsInteractable())
            {
                return;
            }
            isOn = !isOn;
        }
    }
}
