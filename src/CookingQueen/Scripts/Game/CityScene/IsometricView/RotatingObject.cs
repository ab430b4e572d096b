/*
 * Holds an object's left or right facing. Without a StatefulObject, Awake and SetRotation(string)
 * show the matching entry of _sprites; with one, Awake does nothing and the facing is forwarded to
 * it. IsometricObject reads CurrentRotation for its effect sprite suffixes.
 */
using System;
using Game.CityScene.Customization;

namespace CookingQueen.Scripts.Game.CityScene.IsometricView
{
    using Core.AssetsManager;

    using UnityEngine;

    [RequireComponent(typeof(IsometricObject))]
    public class RotatingObject : MonoBehaviour
    {
        [SerializeField]
        private ObjectRotation _rotation;

        public ObjectRotation CurrentRotation => _rotation;
        
        private SpriteRenderer _objRenderer;

        [SerializeField]
        private Sprite[] _sprites;

        private void Awake()
        {
            if (GetComponent<StatefulObject>() != null)
                return;
            _objRenderer = GetComponent<SpriteRenderer>();
            SetRotation();
        }
        
        public void SetRotation(string rotation)
        {
            // Enum.Parse is case-sensitive here and throws for a name that is not an
            // ObjectRotation member.
            _rotation = (ObjectRotation)Enum.Parse(typeof(ObjectRotation), rotation);
            if (GetComponent<StatefulObject>() != null)
            {
                GetComponent<StatefulObject>().SetRotation(_rotation);
            }
            else
            {
                SetRotation();
            }

        }

        private void SetRotation()
        {
            // Index 0 is the left sprite and index 1 the right; _objRenderer is assigned in Awake
            // only when no StatefulObject is present, the same case that reaches this method.
            switch (_rotation)
            {
                case ObjectRotation.Left:
                    _objRenderer.sprite = _sprites[0];
                    break;
                case ObjectRotation.Right:
                    _objRenderer.sprite = _sprites[1];
                    break;
            }
        }
    }
}
