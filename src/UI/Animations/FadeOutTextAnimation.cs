/*
 * Each time the text is enabled, tweens its alpha from its current value to fully opaque over one
 * second.
 */
namespace UI.Animations
{
    using TMPro;

    using UnityEngine;
    using UnityEngine.UI;

    using static DG.Tweening.ShortcutExtensions46;

    [RequireComponent(typeof(TextMeshProUGUI))]
    public class FadeOutTextAnimation : MonoBehaviour
    {
        private TextMeshProUGUI _textMesh;
        
        private void Awake()
        {
            _textMesh = GetComponent<TextMeshProUGUI>();
        }

        private void OnEnable()
        {
            _textMesh.DOFade(1, 1);
        }
    }
}
