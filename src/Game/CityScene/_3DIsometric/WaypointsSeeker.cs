/*
 * Moves _seeker along the scene's Waypoints path at constant speed, one DOTween move per point,
 * chaining the next move on completion.
 */
using DG.Tweening;
using UnityEngine;

namespace Game.CityScene._3DIsometric
{
    public class WaypointsSeeker : MonoBehaviour
    {
        public float speed = 1;
        private Vector3[] _wps;
        private int _currentWPIndx;
        public Transform _seeker;

        void Start()
        {
            _currentWPIndx = 0;
            // Waypoints fills its array in Awake, which runs before this Start for objects in the
            // loaded scene.
            _wps = FindObjectOfType<Waypoints>().WayPoints;

            MoveToNextWP();
        }

        void MoveToNextWP()
        {
            // The index is incremented before use, so the first target is index 1.
            _currentWPIndx++;
            if (_currentWPIndx >= _wps.Length)
                return;

            // Writes into the array owned by Waypoints.
            _wps[_currentWPIndx].z = -3;

            // Duration is distance over speed, so 6 units at speed 2 takes 3 seconds.
            _seeker.DOMove(_wps[_currentWPIndx], Vector3.Distance(_seeker.position, _wps[_currentWPIndx]) / speed).
                onComplete = () => { MoveToNextWP(); };
        }
    }
}
