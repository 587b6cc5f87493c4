// Stand-in for Unity's UI InputField: holds text (shown in textComponent, the placeholder shown
// while empty). Setting text fires onValueChanged only when it changes; SetTextWithoutNotify never
// fires. Selecting the field focuses it with all its text selected, so typing replaces the text;
// losing focus (Enter, deselection, disabling) fires onEndEdit with the text.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class InputField : Selectable, ISelectHandler, IDeselectHandler
    {
        [Serializable]
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        [Serializable]
        public class SubmitEvent : UnityEvent<string>
        {
        }

        [SerializeField] private Text m_TextComponent;
        [SerializeField] private Graphic m_Placeholder;
        [SerializeField] private string m_Text = "";
        [SerializeField] private OnChangeEvent m_OnValueChanged = new OnChangeEvent();
        [SerializeField] private SubmitEvent m_OnEndEdit = new SubmitEvent();

        // Focus state: whether typing goes into the field, and whether the next typed character
        // replaces the whole text (the selection made on focus).
        private bool m_AllowInput;
        private bool m_AllSelected;

        public string text
        {
            get { return m_Text; }
            set { SetText(value, true); }
        }

        public Text textComponent
        {
            get { return m_TextComponent; }
            set
            {
                m_TextComponent = value;
                UpdateLabel();
            }
        }

        public Graphic placeholder
        {
            get { return m_Placeholder; }
            set
            {
                m_Placeholder = value;
                UpdateLabel();
            }
        }

        public OnChangeEvent onValueChanged
        {
            get { return m_OnValueChanged; }
            set { m_OnValueChanged = value; }
        }

        public SubmitEvent onEndEdit
        {
            get { return m_OnEndEdit; }
            set { m_OnEndEdit = value; }
        }

        public bool isFocused
        {
            get { return m_AllowInput; }
        }

        public void SetTextWithoutNotify(string input)
        {
            SetText(input, false);
        }

        private void SetText(string value, bool sendCallback)
        {
            value = (value ?? "").Replace("\0", string.Empty);
            if (m_Text == value)
            {
                return;
            }
            m_Text = value;
            UpdateLabel();
            if (sendCallback)
            {
                m_OnValueChanged.Invoke(m_Text);
            }
        }

        private void UpdateLabel()
        {
            if (m_TextComponent != null)
            {
                m_TextComponent.text = m_Text;
            }
            if (m_Placeholder != null)
            {
                m_Placeholder.enabled = m_Text.Length == 0;
            }
        }

        protected virtual void OnEnable()
        {
            UpdateLabel();
        }

        protected virtual void OnDisable()
        {
            DeactivateInputField();
        }

        // Focuses the field (selecting it in the EventSystem) with its whole text selected.
        public void ActivateInputField()
        {
            if (!IsActive() || !IsInteractable())
            {
                return;
            }
            EventSystem system = EventSystem.current;
            if (system != null && !ReferenceEquals(system.currentSelectedGameObject, gameObject))
            {
                system.SetSelectedGameObject(gameObject);
            }
            if (!m_AllowInput)
            {
                m_AllowInput = true;
                m_AllSelected = true;
            }
        }

        // Ends editing; fires onEndEdit with the text if the field was focused.
        public void DeactivateInputField()
        {
            if (!m_AllowInput)
            {
                return;
            }
            m_AllowInput = false;
            m_AllSelected = false;
            m_OnEndEdit.Invoke(m_Text);
        }

        public virtual void OnSelect(BaseEventData eventData)
        {
            ActivateInputField();
        }

        public virtual void OnDeselect(BaseEventData eventData)
        {
            DeactivateInputField();
        }

        // Not Unity API: the player's `input PATH TEXT` path. Focuses the field and types the text
        // one character at a time (the first replaces the selected text); each typed character
        // fires onValueChanged, as a key press does.
        public void HostType(string input)
        {
            ActivateInputField();
            if (!m_AllowInput || input == null)
            {
                return;
            }
            foreach (char c in input)
            {
                if (c == '\0')
                {
                    continue;
                }
                m_Text = (m_AllSelected ? "" : m_Text) + c;
                m_AllSelected = false;
                UpdateLabel();
                m_OnValueChanged.Invoke(m_Text);
                if (!m_AllowInput)
                {
                    return;
                }
            }
        }

        // Not Unity API: the player's Enter key after typing. Ends editing (onEndEdit fires) and
        // clears the EventSystem's selection.
        public void HostSubmit()
        {
            if (!m_AllowInput)
            {
                return;
            }
            DeactivateInputField();
            EventSystem system = EventSystem.current;
            if (system != null && ReferenceEquals(system.currentSelectedGameObject, gameObject))
            {
                system.SetSelectedGameObject(null);
            }
        }
    }
}
