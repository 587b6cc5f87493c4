// Stand-in for Unity's UI Slider and Dropdown: clamped values; onValueChanged fires only on a change.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }

        public SliderEvent onValueChanged = new SliderEvent();
        [SerializeField] float m_MinValue = 0f;
        [SerializeField] float m_MaxValue = 1f;
        [SerializeField] float m_Value;

        public float minValue
        {
            get { return m_MinValue; }
            set
            {
                m_MinValue = value;
                // Clamping here sends no onValueChanged, while in Unity a min or max change that
                // moves the value fires it.
                Set(m_Value);
            }
        }

        public float maxValue
        {
            get { return m_MaxValue; }
            set
            {
                m_MaxValue = value;
                Set(m_Value);
            }
        }

        public virtual float value
        {
            get => m_Value;
            set
            {
                float old = m_Value;
                Set(value);
                if (m_Value != old) onValueChanged.Invoke(m_Value);
            }
        }

        public virtual void SetValueWithoutNotify(float input) => Set(input);

        /// <summary>
        /// Unity also rounds to whole numbers when wholeNumbers is set; this stub has no such
        /// option.
        /// </summary>
        void Set(float input) => m_Value = Mathf.Clamp(input, m_MinValue, m_MaxValue);
    }

    public class Dropdown : Selectable
    {
        [Serializable]
        public class OptionData
        {
            [SerializeField] string m_Text;

            public OptionData(string text) => m_Text = text;

            public string text => m_Text;
        }

        [Serializable] public class DropdownEvent : UnityEvent<int> { }

        [SerializeField] int m_Value;
        [SerializeField] List<OptionData> m_Options = new List<OptionData>();

        public DropdownEvent onValueChanged = new DropdownEvent();

        public List<OptionData> options { get => m_Options; set => m_Options = value; }

        public int value
        {
            get => m_Value;
            set
            {
                int old = m_Value;
                SetValueWithoutNotify(value);
                if (m_Value != old) onValueChanged.Invoke(m_Value);
            }
        }

        public void SetValueWithoutNotify(int input)
        {
            if (m_Options.Count > 0) m_Value = Mathf.Clamp(input, 0, m_Options.Count - 1);
        }

        public void AddOptions(List<string> newOptions)
        {
            foreach (string option in newOptions) m_Options.Add(new OptionData(option));
        }
    }
}
