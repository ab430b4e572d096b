// Engine stand-in: TextMesh Pro's TMP_InputField: its text fires onValueChanged when it changes (from code too), Select fires onSelect,
// typed characters go through the scene's input validator.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_InputField : Selectable
    {
        [Serializable]
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        [Serializable]
        public class SelectionEvent : UnityEvent<string>
        {
        }

        [SerializeField]
        protected string m_Text = string.Empty;

        [SerializeField]
        private OnChangeEvent m_OnValueChanged = new OnChangeEvent();

        [SerializeField]
        private SelectionEvent m_OnSelect = new SelectionEvent();

        [SerializeField]
        private TMP_InputValidator m_InputValidator;

        private bool m_HasFocus;

        protected TMP_InputField()
        {
        }

        public OnChangeEvent onValueChanged
        {
            get { return m_OnValueChanged; }
            set { m_OnValueChanged = value; }
        }

        /// <summary>Invoked with the text when the field gets the focus (Select or ActivateInputField).</summary>
        public SelectionEvent onSelect
        {
            get { return m_OnSelect; }
            set { m_OnSelect = value; }
        }

        /// <summary>The text. Setting a different one (null becomes empty) invokes onValueChanged, as TextMesh Pro does.</summary>
        public string text
        {
            get { return m_Text; }
            set
            {
                if (m_Text == value) return;
                m_Text = (value ?? string.Empty).Replace("\0", string.Empty);
                m_OnValueChanged.Invoke(m_Text);
            }
        }

        public TMP_InputValidator inputValidator
        {
            get { return m_InputValidator; }
            set { m_InputValidator = value; }
        }

        /// <summary>
        /// What the keyboard types, one character at a time at the end of the text: a validator decides what each
        /// character does to the text; without one the character is appended.
        /// </summary>
        public void Append(string input)
        {
            foreach (char ch in input)
            {
                if (m_InputValidator == null)
                {
                    text = m_Text + ch;
                    continue;
                }
                string validated = m_Text;
                int pos = validated.Length;
                m_InputValidator.Validate(ref validated, ref pos, ch);
                text = validated;
            }
        }

        /// <summary>Gives the field the focus, as a tap on it would; an active, interactable field without the focus fires onSelect.</summary>
        public override void OnSelect(BaseEventData eventData)
        {
            base.OnSelect(eventData);
            if (m_HasFocus || !IsActive() || !IsInteractable()) return;
            m_HasFocus = true;
            m_OnSelect.Invoke(m_Text);
        }

        public void ActivateInputField()
        {
            Select();
        }

        protected override void OnDisable()
        {
            m_HasFocus = false;
            base.OnDisable();
        }
    }

    /// <summary>A custom validator asset: Validate gets each typed character and may append it to the text.</summary>
    public abstract class TMP_InputValidator : ScriptableObject
    {
        public abstract char Validate(ref string text, ref int pos, char ch);
    }
}
