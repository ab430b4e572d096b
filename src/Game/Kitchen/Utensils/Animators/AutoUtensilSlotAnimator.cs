/*
 * Abstract component for an auto utensil slot's visuals: grade skin prefix, cooking and full
 * states, pause and resume, and a render target; both animation names are set from outside.
 */
using UnityEngine;

namespace Game.Kitchen.Utensils.Animators
{
    public abstract class AutoUtensilSlotAnimator : MonoBehaviour
    {
        public string fullAnimation { get; set; }
        public string cookingAnimation { get; set; }
        
        public abstract void SetSkinPrefix(string prefix);

        public abstract void StartCookingAnimation(float duration);

        public abstract void StartFullAnimation();


        public abstract void Pause();
        
        public abstract void Resume();

        public abstract AnimationRenderer GetRenderTarget();
    }
}
