// Stand-in for Unity's UI Dropdown: a list of options and the chosen index. Setting value (the
// user's choice) clamps it to the options and fires onValueChanged when it changes;
// SetValueWithoutNotify never fires. The caption Text shows the chosen option's text.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Dropdown : Selectable
    {
        [Serializable]
        public class OptionData
        {
            [SerializeField] private string m_Text;

            public OptionData()
            {
            }

            public OptionData(string text)
            {
                m_Text = text;
            }

            public string text
            {
                get { return m_Text; }
                set { m_Text = value; }
            }
        }

        [Serializable]
        public class DropdownEvent : UnityEvent<int>
        {
        }

        [SerializeField] private Text m_CaptionText;
        [SerializeField] private int m_Value;
        [SerializeField] private List<OptionData> m_Options = new List<OptionData>();
        [SerializeField] private DropdownEvent m_OnValueChanged = new DropdownEvent();

        public Text captionText
        {
            get { return m_CaptionText; }
            set
            {
                m_CaptionText = value;
                RefreshShownValue();
            }
        }

        public List<OptionData> options
        {
            get { return m_Options; }
            set
            {
                m_Options = value ?? new List<OptionData>();
                RefreshShownValue();
            }
        }

        public DropdownEvent onValueChanged
        {
            get { return m_OnValueChanged; }
            set { m_OnValueChanged = value; }
        }

        public int value
        {
            get { return m_Value; }
            set { Set(value, true); }
        }

        public void SetValueWithoutNotify(int input)
        {
            Set(input, false);
        }

        // With no options the value can't be set.
        private void Set(int input, bool sendCallback)
        {
            if (m_Options.Count == 0)
            {
                return;
            }
            int newValue = Mathf.Clamp(input, 0, m_Options.Count - 1);
            if (newValue == m_Value)
            {
                return;
            }
            m_Value = newValue;
            RefreshShownValue();
            if (sendCallback)
            {
                m_OnValueChanged.Invoke(m_Value);
            }
        }

        protected virtual void Start()
        {
            RefreshShownValue();
        }

        public void RefreshShownValue()
        {
            if (m_CaptionText == null)
            {
                return;
            }
            OptionData shown = m_Options.Count > 0 ? m_Options[Mathf.Clamp(m_Value, 0, m_Options.Count - 1)] : null;
            m_CaptionText.text = shown != null && shown.text != null ? shown.text : "";
        }

        public void AddOptions(List<OptionData> newOptions)
        {
            m_Options.AddRange(newOptions);
            RefreshShownValue();
        }

        public void AddOptions(List<string> newOptions)
        {
            foreach (string option in newOptions)
            {
                m_Options.Add(new OptionData(option));
            }
            RefreshShownValue();
        }

        public void ClearOptions()
        {
            m_Options.Clear();
            m_Value = 0;
            RefreshShownValue();
        }
    }
}
