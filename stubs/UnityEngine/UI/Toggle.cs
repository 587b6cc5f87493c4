// Stand-in for Unity's UI Toggle and ToggleGroup: onValueChanged fires only on a change; one on per group at most.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }

        [SerializeField] ToggleGroup m_Group;
        [SerializeField] bool m_IsOn;

        public ToggleEvent onValueChanged = new ToggleEvent();

        public ToggleGroup group { get => m_Group; set => SetToggleGroup(value, true); }

        public bool isOn { get => m_IsOn; set => Set(value, true); }

        public void SetIsOnWithoutNotify(bool value) => Set(value, false);

        protected virtual void OnEnable() => SetToggleGroup(m_Group, false);

        // Keeps the group reference, to rejoin on enable.
        protected virtual void OnDisable()
        {
            if (m_Group != null) m_Group.UnregisterToggle(this);
        }

        void SetToggleGroup(ToggleGroup newGroup, bool assign)
        {
            if (m_Group != null) m_Group.UnregisterToggle(this);
            if (assign) m_Group = newGroup;
            if (newGroup != null && IsActive())
            {
                newGroup.RegisterToggle(this);
                if (m_IsOn) newGroup.NotifyToggleOn(this);
            }
        }

        void Set(bool value, bool sendCallback)
        {
            if (m_IsOn == value) return;
            m_IsOn = value;
            if (m_Group != null && m_Group.isActiveAndEnabled && IsActive())
            {
                if (value)
                {
                    m_Group.NotifyToggleOn(this, sendCallback);
                }
                else if (!m_Group.allowSwitchOff && !m_Group.AnyTogglesOn())
                {
                    // The last toggle on stays on; nothing fires.
                    m_IsOn = true;
                    // When switching off the last toggle is refused, this return skips
                    // onValueChanged. Unity's Toggle also forces the toggle back on, but it still
                    // invokes onValueChanged with true whenever sendCallback is set.
                    return;
                }
            }
            if (sendCallback) onValueChanged.Invoke(m_IsOn);
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left && IsActive() && IsInteractable()) isOn = !isOn;
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        [SerializeField] bool m_AllowSwitchOff;
        readonly List<Toggle> m_Toggles = new List<Toggle>(); // in the order they were enabled

        public bool allowSwitchOff { get => m_AllowSwitchOff; set => m_AllowSwitchOff = value; }

        protected virtual void Start() => EnsureValidState();

        public void RegisterToggle(Toggle toggle)
        {
            if (!m_Toggles.Contains(toggle)) m_Toggles.Add(toggle);
        }

        public void UnregisterToggle(Toggle toggle) => m_Toggles.Remove(toggle);

        public void NotifyToggleOn(Toggle toggle, bool sendCallback = true)
        {
            if (toggle == null || !m_Toggles.Contains(toggle))
            {
                throw new ArgumentException(string.Format("Toggle {0} is not part of ToggleGroup {1}", toggle, this));
            }
            foreach (Toggle other in m_Toggles.ToArray())
            {
                if (ReferenceEquals(other, toggle)) continue;
                if (sendCallback) other.isOn = false;
                else other.SetIsOnWithoutNotify(false);
            }
        }

        public bool AnyTogglesOn() => m_Toggles.Exists(t => t.isOn);

        public IEnumerable<Toggle> ActiveToggles() => m_Toggles.FindAll(t => t.isOn);

        public void SetAllTogglesOff()
        {
            bool allowed = m_AllowSwitchOff;
            m_AllowSwitchOff = true;
            try
            {
                foreach (Toggle toggle in m_Toggles.ToArray()) toggle.isOn = false;
            }
            finally
            {
                m_AllowSwitchOff = allowed;
            }
        }

        // Without allowSwitchOff exactly one toggle is on (the first of several).
        public void EnsureValidState()
        {
            if (!m_AllowSwitchOff && m_Toggles.Count > 0 && !AnyTogglesOn()) m_Toggles[0].isOn = true;
            List<Toggle> active = m_Toggles.FindAll(t => t.isOn);
            for (int i = 1; i < active.Count; i++) active[i].isOn = false;
        }
    }
}
