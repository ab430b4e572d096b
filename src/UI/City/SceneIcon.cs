using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace UI.City
{
    /// <summary>
    /// Implements logic of scene icons.
    /// </summary>
    public class SceneIcon : MonoBehaviour
    {
        private string _tag;
        private event Action<string> _tapOnIcon;
        
        /// <summary>
        /// Sets action which will work if user tapped on icon.
        /// </summary>
        /// <param name="tapTag">The tag passed to the action.</param>
        /// <param name="tapAction">The action.</param>
        public void SetAction(string tapTag, Action<string> tapAction)
        {
            // Mouse events need a 2D collider. Each call adds another BoxCollider2D.
            gameObject.AddComponent<BoxCollider2D>();
            _tag = tapTag;
            _tapOnIcon = tapAction;
        }

        private void OnMouseDown()
        {
            _tapOnIcon?.Invoke(_tag);
        }
    }
}
