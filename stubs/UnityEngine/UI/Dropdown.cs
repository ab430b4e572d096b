// Engine stand-in: UnityEngine.UI.Dropdown: its options and the chosen index; onValueChanged fires when it changes, from code too.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    /// <summary>
    /// Holds the option list and the chosen index; with three options, setting value to 5 stores 2
    /// and fires onValueChanged with 2.
    /// </summary>
    public class Dropdown : Selectable
    {
        [Serializable]
        public class OptionData
        {
            [SerializeField]
            private string m_Text;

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

        [SerializeField]
        private List<OptionData> m_Options = new List<OptionData>();

        [SerializeField]
        private int m_Value;

        [SerializeField]
        private DropdownEvent m_OnValueChanged = new DropdownEvent();

        protected Dropdown()
        {
        }

        public List<OptionData> options
        {
            get { return m_Options; }
            set { m_Options = value; }
        }

        public DropdownEvent onValueChanged
        {
            get { return m_OnValueChanged; }
            set { m_OnValueChanged = value; }
        }

        /// <summary>The chosen option's index, clamped to the options; setting it with no options does nothing.</summary>
        public int value
        {
            get { return m_Value; }
            set
            {
                if (value == m_Value || m_Options.Count == 0) return;
                m_Value = Mathf.Clamp(value, 0, m_Options.Count - 1);
                m_OnValueChanged.Invoke(m_Value);
            }
        }

        public void AddOptions(List<string> options)
        {
            foreach (var option in options) m_Options.Add(new OptionData(option));
        }
    }
}
