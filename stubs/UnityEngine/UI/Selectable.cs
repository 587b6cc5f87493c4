// Stand-in for Unity's UI Selectable: the base of controls the user can operate. A control that is
// not interactable ignores input; making the selected control non-interactable deselects it, and a
// left pointer press on an interactable control selects it in the EventSystem.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour, IPointerDownHandler
    {
        [SerializeField] private bool m_Interactable = true;

        public bool interactable
        {
            get { return m_Interactable; }
            set
            {
                if (m_Interactable == value)
                {
                    return;
                }
                m_Interactable = value;
                EventSystem system = EventSystem.current;
                if (!m_Interactable && system != null && ReferenceEquals(system.currentSelectedGameObject, gameObject))
                {
                    system.SetSelectedGameObject(null);
                }
            }
        }

        public virtual bool IsInteractable()
        {
            return m_Interactable;
        }

        public virtual void OnPointerDown(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left)
            {
                return;
            }
            if (IsInteractable() && EventSystem.current != null)
            {
                EventSystem.current.SetSelectedGameObject(gameObject, eventData);
            }
        }
    }
}
