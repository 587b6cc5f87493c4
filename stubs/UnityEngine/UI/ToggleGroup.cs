// Stand-in for Unity's UI ToggleGroup: keeps its enabled toggles so at most one is on; unless
// allowSwitchOff, Start turns the first on when none is, and the last one on can't be turned off.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ToggleGroup : UIBehaviour
    {
        [SerializeField] private bool m_AllowSwitchOff;

        // Filled at run time by the toggles as they are enabled, in that order.
        private readonly List<Toggle> m_Toggles = new List<Toggle>();

        public bool allowSwitchOff
        {
            get { return m_AllowSwitchOff; }
            set { m_AllowSwitchOff = value; }
        }

        protected virtual void Start()
        {
            EnsureValidState();
        }

        public void RegisterToggle(Toggle toggle)
        {
            if (!m_Toggles.Contains(toggle))
            {
                m_Toggles.Add(toggle);
            }
        }

        public void UnregisterToggle(Toggle toggle)
        {
            m_Toggles.Remove(toggle);
        }

        // Turns off every other toggle of the group (firing their events when sendCallback is set).
        public void NotifyToggleOn(Toggle toggle, bool sendCallback = true)
        {
            if (toggle == null || !m_Toggles.Contains(toggle))
            {
                throw new ArgumentException(string.Format("Toggle {0} is not part of ToggleGroup {1}", toggle, this));
            }
            foreach (Toggle other in m_Toggles.ToArray())
            {
                if (ReferenceEquals(other, toggle))
                {
                    continue;
                }
                if (sendCallback)
                {
                    other.isOn = false;
                }
                else
                {
                    other.SetIsOnWithoutNotify(false);
                }
            }
        }

        public bool AnyTogglesOn()
        {
            return m_Toggles.Exists(t => t.isOn);
        }

        public IEnumerable<Toggle> ActiveToggles()
        {
            return m_Toggles.FindAll(t => t.isOn);
        }

        public void SetAllTogglesOff(bool sendCallback = true)
        {
            bool allowed = m_AllowSwitchOff;
            m_AllowSwitchOff = true;
            try
            {
                foreach (Toggle toggle in m_Toggles.ToArray())
                {
                    if (sendCallback)
                    {
                        toggle.isOn = false;
                    }
                    else
                    {
                        toggle.SetIsOnWithoutNotify(false);
                    }
                }
            }
            finally
            {
                m_AllowSwitchOff = allowed;
            }
        }

        // Without allowSwitchOff exactly one toggle must be on; with several on only the first stays.
        public void EnsureValidState()
        {
            if (!m_AllowSwitchOff && m_Toggles.Count > 0 && !AnyTogglesOn())
            {
                m_Toggles[0].isOn = true;
            }
            List<Toggle> active = m_Toggles.FindAll(t => t.isOn);
            for (int i = 1; i < active.Count; i++)
            {
                active[i].isOn = false;
            }
        }
    }
}
