/*
 * Animates a loading label by revealing its trailing dots one at a time. SetText stores the
 * translated text with "..." appended, plus the optional additional text. OnUpdate, which its
 * owner ticks every frame, steps a hidden-character count on a fixed interval and redraws both
 * labels.
 */
using I2.Loc;
using TMPro;
using UnityEngine;

namespace UI.Startup
{
    [System.Serializable]
    public class LoadingText
    {
        private string _mainText;
        private string _additionalText;

        [Range(0, 5)]
        [SerializeField]
        private int _pointCount = 3;
        
        [SerializeField]
        private float _deltaTimeChangePoint = 0.5f;

        [Tooltip("Used to show the name of the loading stage.")] 
        [SerializeField] 
        private TextMeshProUGUI _labelText;
        [Tooltip("Used to show the name of the loading stage.")]
        [SerializeField] 
        private TextMeshProUGUI _additional;
        private int _hidingCharacterCounter = 0;
        /// <summary>
        /// Starts at zero, so the first OnUpdate redraws at once. Later redraws come every
        /// _deltaTimeChangePoint seconds.
        /// </summary>
        private float _timer = 0;

        // Добавить эту строчку в Update
        public void OnUpdate(float dt)
        {
            _timer -= dt;

            if (_timer < 0)
            {
                IncreaseVisibleCharacter();
                ForseSetText();

                _timer = _deltaTimeChangePoint;
            }
        }

        private void IncreaseVisibleCharacter()
        {
            // Counts down from _pointCount to 0 and then wraps. From the initial 0, the first step
            // gives 3 with the default count, followed by 2, 1, 0 and 3 again.
            _hidingCharacterCounter--;

            if (_hidingCharacterCounter < 0)
            {
                _hidingCharacterCounter = _pointCount;
            }
        }

        // Вызывать из кода вместо .Text
        public void SetText(string txt, string addTxt)
        {
            _mainText = LocalizationManager.GetTranslation("UI/" + txt) + "...";
            _additionalText = addTxt;
            
            ForseSetText();
        }

        private void ForseSetText()
        {
            SetMainLabel();
            SetAdditionalLabel();
        }

        private void SetAdditionalLabel()
        {
            if (string.IsNullOrEmpty(_additionalText))
            {
                _labelText.alignment = TextAlignmentOptions.Center;
                _additional.gameObject.SetActive(false);
            }
            else
            {
                _labelText.alignment = TextAlignmentOptions.Center;
                _additional.gameObject.SetActive(true);
                _additional.text = _additionalText;
            }
        }

        private void SetMainLabel()
        {
            if (string.IsNullOrEmpty(_mainText))
            {
                _labelText.gameObject.SetActive(false);
            }
            else
            {
                _labelText.gameObject.SetActive(true);
                _labelText.text = _mainText;
                // A 7-character translation gives a 10-character text, so 7, 8, 9 and 10
                // characters are shown in turn. A _pointCount above 3 would also hide letters of
                // the translation.
                _labelText.maxVisibleCharacters = _mainText.Length - _hidingCharacterCounter;
            }
        }
    }
}
