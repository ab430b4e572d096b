/*
 * Input validator for player names. It caps the length and accepts a typed character only if the
 * result would still be words separated by single spaces.
 */
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;

namespace UI
{
    [CreateAssetMenu(fileName = "PlayerValidator", menuName = "Cooking Queen/Validator")]
    public class PlayerNameValidator : TMP_InputValidator
    {
        [SerializeField] private int _maxLength = 12;
        
        /// <summary>
        /// The character is always returned; acceptance is signalled by changing text and pos.
        /// </summary>
        public override char Validate(ref string text, ref int pos, char ch)
        {
            // Once the text holds exactly _maxLength characters, no further characters are added.
            if (text.Length == _maxLength)
            {
                return ch;
            }
            
            // The appended "a" lets a single trailing space pass while typing: "Bob" plus a space
            // tests "Bob a" and is accepted, but "Bob " plus a space tests "Bob  a" and is
            // refused. A leading space always fails.
            if (Regex.IsMatch(text + ch + "a", @"^\w+( \w+)*$"))
            {
                text += ch;
                pos += 1;
            }

            return ch;
        }
    }
}
