/*
 * Abstract component for an animation played for an ingredient before cooking, with pause and
 * resume and a public OnFinished delegate field for completion listeners.
 */
using System.Security.Policy;
using Game.Kitchen.Products;
using UnityEngine;

namespace Game.Kitchen.Utensils.Animations
{
    public abstract class BeforeCookingAnimation : MonoBehaviour
    {
        public delegate void OnFinishedDelegate();

        public OnFinishedDelegate OnFinished;
        
        public abstract void PlayBeforeCooking(Ingredient ingredient);

        public abstract void Pause();
        public abstract void Resume();
    }
}
