/*
 * Base for product animations. Start moves the renderer to the "DraggingObject" sorting layer,
 * resets the scale to one and hides it. Subclasses show it while animating and call StopAnimation
 * to hide it and fire the completion callback.
 */
using UnityEngine;

namespace Game.Kitchen.Utensils.Animations
{
    public abstract class ProductAnimation : MonoBehaviour
    {
        public delegate void OnAnimationCompletedDelegate();

        protected Vector3 defaultScale;

        protected Renderer meshRenderer;
        protected OnAnimationCompletedDelegate OnAnimationCompleted;

        protected virtual void Start()
        {
            meshRenderer = GetComponent<Renderer>();
            meshRenderer.sortingLayerName = "DraggingObject";
            
            defaultScale = Vector3.one;
            transform.localScale = defaultScale;
            SetVisible(false);
        }
        
        protected void SetVisible(bool visible)
        {
            meshRenderer.enabled = visible;
        }

        /// <summary>
        /// The callback is cleared after it is invoked, so it runs once per assignment.
        /// </summary>
        protected void StopAnimation()
        {
            SetVisible(false);
            OnAnimationCompleted?.Invoke();
            OnAnimationCompleted = null;
        }
    }
}
