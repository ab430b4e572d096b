/*
 * Abstract component that draws food on a utensil through raw, cooked and spoiled stages, with
 * stop, hide, pause, resume and reset.
 */
using UnityEngine;

namespace Game.Kitchen.Utensils.Animators
{
    public abstract class CookingUtensilAnimator : MonoBehaviour
    {
        protected abstract Renderer AnimatorRenderer { get; }

        /// <summary>
        /// AnimatorRenderer must already be set (both sprite and Spine subclasses assign it in
        /// Awake) because it is dereferenced here to move the food onto the FoodOnUtensil sorting
        /// layer.
        /// </summary>
        protected virtual void Start()
        {
            AnimatorRenderer.sortingLayerName = "FoodOnUtensil";
        }

        public abstract void PlayRawAnimation(float time, float additionalDuration);
        
        public abstract void PlayCookedAnimation(float time);
        
        public abstract void PlaySpoiledAnimation();
        
        public abstract void Stop();

        public abstract void Hide();
        
        public abstract void Pause();
        
        public abstract void Resume();
        
        public abstract void Reset(); 
    }
}
