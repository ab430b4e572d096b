/*
 * Swaps a sprite renderer between the cooking and waiting sprites set in the inspector; the
 * renderer is cached in Awake, so neither play method works before it.
 */
using UnityEngine;

namespace Game.Kitchen.Utensils.Animators
{
    [RequireComponent(typeof(SpriteRenderer))]
    public class SpriteMultivariateAnimator : MultivariateAnimator
    {
        [Tooltip("Used to render the waiting multivariate state.")] [SerializeField]
        private Sprite waitingSprite;
    
        [Tooltip("Used to render the cooking multivariate state.")] [SerializeField]
        private Sprite cookingSprite;

        private SpriteRenderer multivariateRenderer;
        
        private void Awake()
        {
            multivariateRenderer = GetComponent<SpriteRenderer>();
        }

        public override void PlayCookingAnimation()
        {
            multivariateRenderer.sprite = cookingSprite;
        }

        public override void PlayWaitingAnimation()
        {
            multivariateRenderer.sprite = waitingSprite;
        }
    }
}
