// Stand-in for Unity's UI InputField: selecting it focuses it with all text selected; losing focus fires onEndEdit.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class InputField : Selectable, ISelectHandler, IDeselectHandler
    {
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }

        [Serializable] public class SubmitEvent : UnityEvent<string> { }

        [SerializeField] string m_Text = "";
        [SerializeField] OnChangeEvent m_OnValueChanged = new OnChangeEvent();
        [SerializeField] SubmitEvent m_OnEndEdit = new SubmitEvent();
        bool m_AllowInput;
        bool m_AllSelected;

        public string text { get => m_Text; set => SetText(value, true); }

        public OnChangeEvent onValueChanged => m_OnValueChanged;

        public SubmitEvent onEndEdit => m_OnEndEdit;

        public void SetTextWithoutNotify(string input) => SetText(input, false);

        void SetText(string value, bool sendCallback)
        {
            // Only null characters are removed here; Unity also applies the content type and
            // character limit, and strips newlines and tabs in a single-line field.
            value = (value ?? "").Replace("\0", string.Empty);
            if (m_Text == value) return;
            m_Text = value;
            if (sendCallback) m_OnValueChanged.Invoke(m_Text);
        }

        protected virtual void OnDisable() => DeactivateInputField();

        public void ActivateInputField()
        {
            if (!IsActive() || !IsInteractable()) return;
            EventSystem system = EventSystem.current;
            if (system != null && !ReferenceEquals(system.currentSelectedGameObject, gameObject)) system.SetSelectedGameObject(gameObject);
            // Input starts at once here, while Unity only flags the field and starts input in its
            // next LateUpdate.
            if (!m_AllowInput) m_AllowInput = m_AllSelected = true;
        }

        public void DeactivateInputField()
        {
            if (!m_AllowInput) return;
            m_AllowInput = m_AllSelected = false;
            m_OnEndEdit.Invoke(m_Text);
        }

        public virtual void OnSelect(BaseEventData eventData) => ActivateInputField();

        public virtual void OnDeselect(BaseEventData eventData) => DeactivateInputField();

        // Not Unity API (player hooks): typing, each character firing onValueChanged; and Enter.
        public void HostType(string input)
        {
            ActivateInputField();
            if (!m_AllowInput || input == null) return;
            // Typing nothing over the selected text deletes it, as Delete would.
            if (input == "" && m_AllSelected) SetText("", true);
            foreach (char c in input)
            {
                if (c == '\0') continue;
                m_Text = (m_AllSelected ? "" : m_Text) + c;
                m_AllSelected = false;
                m_OnValueChanged.Invoke(m_Text);
                if (!m_AllowInput) return;
            }
        }

        public void HostSubmit()
        {
            if (!m_AllowInput) return;
            DeactivateInputField();
            EventSystem system = EventSystem.current;
            if (system != null && ReferenceEquals(system.currentSelectedGameObject, gameObject)) system.SetSelectedGameObject(null);
        }
    }
}
