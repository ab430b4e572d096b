/*
 * Flies a booster icon along a curved path to the next free slot at the top of the screen.
 * AnimateBooster picks the icon for the booster type and builds the path from the icon's position,
 * through each waypoint in _animationPath, to a child of boosterPositions. A running count makes
 * each later call land in the following slot.
 */
using DG.Tweening;
using Game.Boosters;
using UnityEngine;

namespace UI.Kitchen
{
    public class BoostersBar : MonoBehaviour
    {
        [Tooltip("The neat booster icon.")]
        public RectTransform neatBooster;
        [Tooltip("The jazz band icon.")]
        public RectTransform jazzBandBooster;
        [Tooltip("The master chef icon.")]
        public RectTransform masterChefBooster;
        [Tooltip("Used to set the positions of boosters at the top of the screen.")]
        public RectTransform boosterPositions;

        [SerializeField] 
        private float _animationDuration = 1;
        [SerializeField]
        private Transform[] _animationPath;
        
        /// <summary>
        /// Index of the next free slot child. GetEndPosition reads it first, and AnimateBooster
        /// increments it only afterwards.
        /// </summary>
        private int boostersAlreadyHave;

        public void AnimateBooster(Booster boosterType)
        {
            RectTransform booster = GetBooster(boosterType);
            booster.gameObject.SetActive(true);
            
            var mySequence = DOTween.Sequence();
            // Two extra entries hold the start and the end. With two waypoints the array is [icon,
            // waypoint 0, waypoint 1, slot].
            Vector3[] points = new Vector3[_animationPath.Length + 2];
            points [0] = booster.position;
            for (int i = 1; i < points.Length - 1; i++)
            {
                points[i] = _animationPath[i - 1].position;
            }
            points [points.Length - 1] = GetEndPosition();
                
            // Waits one second, then moves along a Catmull-Rom curve through every point over
            // _animationDuration seconds; the final 10 is the path resolution.
            mySequence.AppendInterval(1.0f).Append (booster.DOPath (points, _animationDuration, PathType.CatmullRom, PathMode.Sidescroller2D, 10));
            
            boostersAlreadyHave++;
        }

        private RectTransform GetBooster(Booster boosterType)
        {
            switch (boosterType)
            {
                case Booster.NeatCooking: return neatBooster;
                case Booster.JazzBand: return jazzBandBooster;
                case Booster.MasterChef: return masterChefBooster;
                default: return null;
            }
        }

        private Vector3 GetEndPosition()
        {
            // The first animated booster goes to child 0 and the second to child 1, so
            // boosterPositions needs a child for every booster animated.
            return boosterPositions.GetChild(boostersAlreadyHave).position;
        }
    }
}
