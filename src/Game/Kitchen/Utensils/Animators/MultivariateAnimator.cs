/*
 * Abstract component switching a multivariate utensil between cooking and waiting visuals.
 */
using UnityEngine;

namespace Game.Kitchen.Utensils.Animators
{
    public abstract class MultivariateAnimator : MonoBehaviour
    {
        public abstract void PlayCookingAnimation();

        public abstract void PlayWaitingAnimation();

        /// <summary>
        /// Editor Reset hook that puts the renderer on the UtensilsOnTable layer.
        /// </summary>
        private void Reset()
        {
            GetComponent<Renderer>().sortingLayerName = "UtensilsOnTable";
        }
    }
}
