/*
 * Animates the orthographic size for pinch, scroll and double-tap zoom. Init picks zoom bounds by
 * screen diagonal and widens them by _zoomLuft into a softer range. Zoom may overshoot into that
 * range and settles back inside the bounds when its tween ends. The correctionPos callback runs
 * during the tweens so the caller can recompute position limits as the view size changes.
 */
using DG.Tweening;
using System;
using UnityEngine;
using Core;

namespace Game.CityScene.CityCamera
{
    [Serializable]
    public class CameraZoomer
    {
        [SerializeField] public Camera _cityCamera;
        [SerializeField, CameraSettings, Range(0f, 5f)] private float _zoomingTime = 0.3f;
        [SerializeField] private Vector2 zoomBoundsForSmallScreen;
        [SerializeField] private Vector2 zoomBoundsForLargeScreen;
        [SerializeField, ReadOnly] private Vector2 _zoomBounds;
        [SerializeField, CameraSettings, Range(0f, 0.5f)] private float _zoomLuft = 0.3f;
        private Tweener _zoomTweener;
        [SerializeField, ReadOnly] private Vector2 _luftZoom;

        public float ZoomSpeed { get; private set; }

        public void Init(float zoomspeed)
        {
            ZoomSpeed = zoomspeed;
            // A zero-length tween, so the first Zoom has a tweener to kill.
            _zoomTweener = _cityCamera.DOOrthoSize(_cityCamera.orthographicSize, 0f);

            _zoomBounds = CityCameraExtension.DeviceDiagonalSizeInInches() < 7 ? zoomBoundsForSmallScreen : zoomBoundsForLargeScreen;
            // Example: bounds of (5, 20) with a luft of 0.3 give (3.5, 26).
            _luftZoom = new Vector2(_zoomBounds.x - _zoomBounds.x * _zoomLuft, _zoomBounds.y + _zoomBounds.y * _zoomLuft);
        }

        public void Zoom(float offset, TweenCallback correctionPos)
        {
            // A positive offset shrinks the size and zooms in: size 10, offset 2 and speed 1 give
            // 8.
            var futureZoomSize = _cityCamera.orthographicSize - offset * ZoomSpeed;

            futureZoomSize = Mathf.Clamp(futureZoomSize, _luftZoom.x, _luftZoom.y);

            _zoomTweener.Kill();

            _zoomTweener = _cityCamera.DOOrthoSize(futureZoomSize, _zoomingTime).OnComplete(() =>
            {
                // If the overshoot left the size outside the strict bounds, tween back and correct
                // the position at the end.
                if (_cityCamera.orthographicSize < _zoomBounds.x || _cityCamera.orthographicSize > _zoomBounds.y)
                {
                    var clampedSize = Mathf.Clamp(_cityCamera.orthographicSize, _zoomBounds.x, _zoomBounds.y);
                    _zoomTweener = _cityCamera.DOOrthoSize(clampedSize, _zoomingTime).OnComplete(correctionPos);
                }
            }).OnUpdate(correctionPos);
        }

        public void MaxZoom()
        {
            // Toggles: at the minimum size it goes to the maximum, otherwise it goes to the
            // minimum.
            if (Math.Abs(_cityCamera.orthographicSize - _zoomBounds.x) < 0.001f)
                _zoomTweener = _cityCamera.DOOrthoSize(_zoomBounds.y, GlobalSettings.main.doubleTouchAnimationTime);
            else
                _zoomTweener = _cityCamera.DOOrthoSize(_zoomBounds.x, GlobalSettings.main.doubleTouchAnimationTime);
        }
    }
}
