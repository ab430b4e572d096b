/*
 * Abstract component for one multivariate utensil slot, switching empty and full visuals, with
 * pause, resume, the full animation's name and a render target.
 */
using UnityEngine;

namespace Game.Kitchen.Utensils.Animators
{
    public abstract class MultivariateSlotAnimator : MonoBehaviour
    {
        public abstract string fullAnimation { get; }
        
        public abstract void StartEmptyAnimation();
        public abstract void StartFullAnimation();
        
        
        public abstract void Pause();
        
        public abstract void Resume();

        public abstract AnimationRenderer GetRenderTarget();
    }
}
