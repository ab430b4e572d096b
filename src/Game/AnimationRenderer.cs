/*
 * Abstract wrapper around a GameObject supplied by subclasses. It implements parenting, component
 * adding, transform access and showing or hiding through that object, and leaves sorting, cloning,
 * comparison and animation playback to subclasses.
 */
using UnityEngine;

namespace Game
{
    public abstract class AnimationRenderer
    {
        protected abstract GameObject gameObject { get; }

        public abstract bool EqualsTo(AnimationRenderer animationRenderer);

        public abstract AnimationRenderer Clone();

        public abstract void SetSortingLayerName(string name);
        public abstract void SetSortingOrder(int order);

        public void SetParent(Transform parent)
        {
            gameObject.transform.SetParent(parent);
        }

        public T AddComponent<T>() where T : Component
        {
            return gameObject.AddComponent<T>();
        }

        public Transform transform { get { return gameObject.transform; } }

        public abstract bool HasAnimation(string name);
        public abstract void ShowAnimation(string name);
        /// <summary>
        /// Visibility is the object's active state, so hiding also deactivates its children.
        /// </summary>
        public void SetVisible(bool visible)
        {
            gameObject.SetActive(visible);
        }
    }
}
