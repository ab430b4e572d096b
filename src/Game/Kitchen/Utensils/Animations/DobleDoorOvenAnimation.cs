/*
 * Plays an oven's door sequence before cooking. PlayBeforeCooking picks the sprite matching the
 * ingredient. When the current Spine track completes, the product sprite is shown for
 * beforeCloseStageDuration and then the close animation runs. On its completion the sprite is
 * hidden, the skeleton is reset to the open-door animation frozen at time scale 0, and OnFinished
 * fires. The active flag gates Pause and Resume, so they touch the time scale only while a
 * sequence runs.
 */
using System;
using System.Collections;
using System.Linq;
using Game.Kitchen.Products;
using Spine;
using Spine.Unity;
using UnityEngine;

namespace Game.Kitchen.Utensils.Animations
{
    /// <summary>
    /// Pairs an ingredient with the sprite shown inside the oven for it.
    /// </summary>
    [Serializable]
    public class ProductSprite
    {
        [Tooltip("Specifies the ingredient which can be cooked inside an oven.")]
        public Ingredient ingredient;
        [Tooltip("Specifies the product sprite which should be put into an oven before cooking the ingredient.")]
        public SpriteRenderer sprite;
    }
    
    [RequireComponent(typeof(SkeletonAnimation))]
    public class OvenDoorAnimation : BeforeCookingAnimation
    {
        [Tooltip("The name of an animation to show an opening door.")]
        [SpineAnimation]
        [SerializeField] private string openDoorAnimationName = null;
        [Tooltip("The name of an animation to show a closing door.")]
        [SpineAnimation]
        [SerializeField] private string closeDoorAnimationName = null;

        [Tooltip("A set of sprites which can be shown inside an oven before cooking some ingredient.")]
        [SerializeField] private ProductSprite[] productSprites;

        [Tooltip("The duration in seconds an opened door with inserted product animation.")]
        [SerializeField] private float beforeCloseStageDuration;


        private SkeletonAnimation animator;
        private bool active;

        private void Awake()
        {
            animator = GetComponent<SkeletonAnimation>();
        }

        /// <summary>
        /// OpenDoor resets active to false, so active is set afterwards to mark the sequence as
        /// running.
        /// </summary>
        public override void PlayBeforeCooking(Ingredient ingredient)
        {
            var spriteRenderer = FindRendererFor(ingredient);
            OpenDoor(spriteRenderer);
            active = true;
        }

        /// <summary>
        /// Matching is by ingredient uniqueId. Returns null when no entry matches, and the later
        /// steps skip the sprite in that case.
        /// </summary>
        private SpriteRenderer FindRendererFor(Ingredient ingredient)
        {
            var productSprite = productSprites.FirstOrDefault(ps => ps.ingredient.uniqueId == ingredient.uniqueId);
            if (productSprite == null) {
                return null;
            }

            return productSprite.sprite;
        }

        /// <summary>
        /// Coroutine started from the track's Complete event once the opening finishes.
        /// </summary>
        private IEnumerator PlayAnimation(SpriteRenderer productRenderer)
        {
            PutProduct(productRenderer);
            yield return new WaitForSeconds(beforeCloseStageDuration);

            animator.state.SetAnimation(0, closeDoorAnimationName, false).Complete += t => { CloseDoor(productRenderer); };

            // Advances the skeleton by the frame delta right after setting the close animation, so
            // its first pose is applied at once.
            animator.Update(Time.deltaTime);
        }

        /// <summary>
        /// Relies on track 0 already holding an animation, whose Complete event starts the product
        /// stage. Setting timeScale to 1 lets the skeleton run again after CloseDoor left it at 0,
        /// and the sprite stays hidden while the door opens.
        /// </summary>
        private void OpenDoor(SpriteRenderer productRenderer)
        {
            animator.state.Tracks.ElementAt(0).Complete += t => { StartCoroutine(PlayAnimation(productRenderer)); };

            animator.timeScale = 1;
            active = false;

            if (productRenderer != null) {
                productRenderer.enabled = false;
            }
        }

        private void PutProduct(SpriteRenderer productRenderer)
        {
            if (productRenderer != null) {
                productRenderer.enabled = true;
            }
        }

        private void CloseDoor(SpriteRenderer productRenderer)
        {
            if (productRenderer != null) {
                productRenderer.enabled = false;
            }

            // Leaves the skeleton on the open-door animation frozen at time scale 0, ready for the
            // next OpenDoor to let it play.
            animator.state.SetAnimation(0, openDoorAnimationName, false);
            animator.timeScale = 0;
            active = false;
            OnFinished?.Invoke();
        }

        /// <summary>
        /// Pause and Resume are ignored while no sequence is active.
        /// </summary>
        public override void Pause()
        {
            if (active) {
                animator.timeScale = 0;
            }
        }

        public override void Resume()
        {
            if (active) {
                animator.timeScale = 1;
            }
        }
    }
}
