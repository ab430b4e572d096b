/*
 * Shows food stages on a utensil as single sprites: each play method swaps the sprite and turns
 * the shadow object on, while Hide and Stop clear the sprite and turn the shadow off. Timing
 * arguments, Pause, Resume and Reset have no effect.
 */
using UnityEngine;

namespace Game.Kitchen.Utensils.Animators
{
    [RequireComponent(typeof(SpriteRenderer))]
    public class SpriteCookingUtensilAnimator : CookingUtensilAnimator
    {

        [Tooltip("Used to render a raw product state.")]
        public Sprite rawSprite;
        [Tooltip("Used to render a cooked product state.")]
        public Sprite cookedSprite;
        [Tooltip("Used to render a spoiled product state.")]
        public Sprite spoiledSprite;

        private SpriteRenderer animationRenderer;
        
        protected override Renderer AnimatorRenderer => animationRenderer;

        [Tooltip("Shadow")] [SerializeField]
        private GameObject _shadowObject;

        private void Awake()
        {
            animationRenderer = GetComponent<SpriteRenderer>();
            // Calling Hide here keeps food invisible until a play method runs; _shadowObject must
            // be assigned in the inspector, since Hide uses it without a check.
            Hide();
        }
        
        public override void Hide()
        {
            animationRenderer.sprite = null;
            _shadowObject.SetActive(false);
        }

        public override void Pause()
        {
        }

        public override void Resume()
        {
        }

        public override void Reset()
        {
        }

        public override void PlayCookedAnimation(float time)
        {
            animationRenderer.sprite = cookedSprite;
            _shadowObject.SetActive(true);
        }

        public override void PlayRawAnimation(float time, float additionalDuration)
        {
            animationRenderer.sprite = rawSprite;
            _shadowObject.SetActive(true);
        }

        public override void PlaySpoiledAnimation()
        {
            animationRenderer.sprite = spoiledSprite;
            _shadowObject.SetActive(true);
        }

        public override void Stop()
        {
            Hide();
        }
    }
}
