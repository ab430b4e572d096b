// Engine stand-in: UnityEngine.UI.InputField: its text (validated as set); onValueChanged fires when it changes, from code too.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    /// <summary>
    /// Holds the text, its validation and input type; with Integer or Decimal validation the setter
    /// keeps digits, a leading minus and, for Decimal, one dot, so "-1.2.3" is stored as "-1.23".
    /// </summary>
    public class InputField : Selectable
    {
        public enum CharacterValidation
        {
            None,
            Integer,
            Decimal
        }

        public enum InputType
        {
            Standard,
            AutoCorrect,
            Password
        }

        [Serializable]
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        [SerializeField]
        protected string m_Text = string.Empty;

        [SerializeField]
        private CharacterValidation m_CharacterValidation = CharacterValidation.None;

        [SerializeField]
        private InputType m_InputType = InputType.Standard;

        [SerializeField]
        private OnChangeEvent m_OnValueChanged = new OnChangeEvent();

        protected InputField()
        {
        }

        public CharacterValidation characterValidation
        {
            get { return m_CharacterValidation; }
            set { m_CharacterValidation = value; }
        }

        public InputType inputType
        {
            get { return m_InputType; }
            set { m_InputType = value; }
        }

        public OnChangeEvent onValueChanged
        {
            get { return m_OnValueChanged; }
            set { m_OnValueChanged = value; }
        }

        /// <summary>
        /// The text. Setting it keeps only the characters the validation allows (null becomes empty) and, if the
        /// text changed, invokes onValueChanged, as Unity does.
        /// </summary>
        public string text
        {
            get { return m_Text; }
            set
            {
                if (m_Text == value) return;
                value = (value ?? string.Empty).Replace("\0", string.Empty);
                if (m_CharacterValidation != CharacterValidation.None)
                {
                    var valid = string.Empty;
                    foreach (var ch in value)
                    {
                        if (IsValid(valid, ch)) valid += ch;
                    }
                    value = valid;
                }
                m_Text = value;
                m_OnValueChanged.Invoke(m_Text);
            }
        }

        private bool IsValid(string text, char ch)
        {
            if (ch >= '0' && ch <= '9') return true;
            if (ch == '-' && text.Length == 0) return true;
            return ch == '.' && m_CharacterValidation == CharacterValidation.Decimal && !text.Contains(".");
        }
    }
}
