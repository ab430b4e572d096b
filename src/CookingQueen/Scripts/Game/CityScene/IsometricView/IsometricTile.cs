/*
 * Prepares a ground tile once in Awake: optionally puts its renderer on the ground layer at order
 * -1, and snaps its world position to steps of _snapValue with z taken from _depth.
 */
namespace CookingQueen.Scripts.Game.CityScene.IsometricView
{
    using UnityEngine;

    public class IsometricTile : MonoBehaviour
    {
        [SerializeField]
        private float _snapValue = 1f;

        [SerializeField]
        private bool _autoSortingEnabled = true;

        [SerializeField]
        private float _depth;

        [SerializeField]
        private bool _snapEnabled;

        private float _snapInverse;
        private Vector3 _position = Vector3.zero;

        private void Awake()
        {
            if (_autoSortingEnabled)
            {
                GetComponent<Renderer>().sortingLayerName = "CityScene_Ground";
                GetComponent<Renderer>().sortingOrder = -1;
            }

            if (_snapEnabled)
            {
                // Example: a snap value of 0.5 gives an inverse of 2, so x = 1.3 becomes
                // Round(2.6) / 2 = 1.5.
                _snapInverse = 1f / _snapValue;
                UpdatePosition();
            }
        }

        private void UpdatePosition()
        {
            if (!_snapEnabled)
            {
                return;
            }

            _position.x = Mathf.Round(transform.position.x * _snapInverse) / _snapInverse;
            _position.y = Mathf.Round(transform.position.y * _snapInverse) / _snapInverse;

            _position.z = _depth;
            transform.position = _position;
        }
    }
}
