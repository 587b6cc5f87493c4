// Stand-in for Unity's UIBehaviour, BaseEventData, PointerEventData and EventSystem (keeps the selected GameObject).
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() => isActiveAndEnabled;
    }

    public class BaseEventData
    {
        /// <summary>
        /// The event system argument is dropped here; Unity keeps it, so its
        /// BaseEventData.selectedObject reads and sets that system's selection.
        /// </summary>
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left = 0, Right = 1, Middle = 2 }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

        public InputButton button { get; set; }
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public Vector2 scrollDelta { get; set; }
        public Vector2 pressPosition { get; set; }
    }

    public class EventSystem : UIBehaviour
    {
        static readonly List<EventSystem> s_Enabled = new List<EventSystem>();
        GameObject m_CurrentSelected;
        bool m_Selecting;

        public static EventSystem current => s_Enabled.Count > 0 ? s_Enabled[0] : null;

        public GameObject currentSelectedGameObject => m_CurrentSelected;

        protected virtual void OnEnable()
        {
            s_Enabled.Remove(this);
            // Inserting at the front makes the most recently enabled system current; Unity
            // appends, so the first enabled system stays current.
            s_Enabled.Insert(0, this);
        }

        protected virtual void OnDisable() => s_Enabled.Remove(this);

        public void SetSelectedGameObject(GameObject selected) => SetSelectedGameObject(selected, new BaseEventData(this));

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
                if (ReferenceEquals(selected, m_CurrentSelected)) return;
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
