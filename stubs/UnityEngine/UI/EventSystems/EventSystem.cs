// Stand-in for Unity's EventSystem: the scene's enabled one is EventSystem.current; it keeps the
// selected GameObject and tells the old one it was deselected and the new one it was selected.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        private static readonly List<EventSystem> s_Enabled = new List<EventSystem>();

        private GameObject m_CurrentSelected;
        private bool m_Selecting;

        public static EventSystem current
        {
            get { return s_Enabled.Count > 0 ? s_Enabled[0] : null; }
            set
            {
                s_Enabled.Remove(value);
                if (value != null)
                {
                    s_Enabled.Insert(0, value);
                }
            }
        }

        public GameObject currentSelectedGameObject
        {
            get { return m_CurrentSelected; }
        }

        protected virtual void OnEnable()
        {
            current = this;
        }

        protected virtual void OnDisable()
        {
            s_Enabled.Remove(this);
        }

        public void SetSelectedGameObject(GameObject selected)
        {
            SetSelectedGameObject(selected, new BaseEventData(this));
        }

        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            if (m_Selecting)
            {
                Debug.LogError("Attempting to select " + selected + " while already selecting an object.");
                return;
            }
            m_Selecting = true;
            try
            {
                if (ReferenceEquals(selected, m_CurrentSelected))
                {
                    return;
                }
                ExecuteEvents.Execute(m_CurrentSelected, pointer, ExecuteEvents.deselectHandler);
                m_CurrentSelected = selected;
                ExecuteEvents.Execute(selected, pointer, ExecuteEvents.selectHandler);
            }
            finally
            {
                m_Selecting = false;
            }
        }
    }
}
