// Stand-in for Unity's UI Selectable and Button: a left press selects, a left click on a button invokes onClick.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour, IPointerDownHandler
    {
        [SerializeField] bool m_Interactable = true;

        public bool interactable
        {
            get { return m_Interactable; }
            set
            {
                if (m_Interactable == value) return;
                m_Interactable = value;
                EventSystem system = EventSystem.current;
                if (!value && system != null && ReferenceEquals(system.currentSelectedGameObject, gameObject)) system.SetSelectedGameObject(null);
            }
        }

        /// <summary>
        /// Unity also requires parent CanvasGroups to allow interaction; only the flag counts here.
        /// </summary>
        public virtual bool IsInteractable() => m_Interactable;

        public virtual void OnPointerDown(PointerEventData eventData)
        {
            // Unity also needs a navigation mode other than None before it selects.
            if (eventData.button == PointerEventData.InputButton.Left && IsInteractable() && EventSystem.current != null)
            {
                EventSystem.current.SetSelectedGameObject(gameObject, eventData);
            }
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }

        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick => m_OnClick;

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left && IsActive() && IsInteractable()) m_OnClick.Invoke();
        }
    }
}
