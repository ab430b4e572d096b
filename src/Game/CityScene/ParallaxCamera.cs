/*
 * Watches its camera in LateUpdate. It raises OnCameraTranslate when the camera has moved more
 * than _moveStep on x or y since the last report, and OnCameraZoom when the orthographic size has
 * changed by more than _cameraZoomStep. A frame that reports a move returns early and skips the
 * zoom check.
 */
using System;
using UnityEngine;

namespace Game.CityScene
{
	[RequireComponent(typeof(Camera))]
	public class ParallaxCamera : MonoBehaviour
	{ 	/// The parallax layer logic doesn't depend on the pixel per unit value, 
		/// so it should be working in pixel and unit perfect assets

		[HideInInspector]
		public Camera cameraComponent { get; private set; }

		public delegate void ParallaxCameraDelegate(float deltaX, float deltaY);
		public ParallaxCameraDelegate OnCameraTranslate;
		
		[SerializeField] private float _moveStep = 0.02f;
		[SerializeField] private float _cameraZoomStep = 0.02f;
	
		private Vector3 _oldPosition;	
		public Action OnCameraZoom;
		private float _oldCameraSize;
	
		private void Start()
		{
			_oldPosition = transform.position;

			cameraComponent = GetComponent<Camera>();
			_oldCameraSize = cameraComponent.orthographicSize;
		}

		void LateUpdate()
		{
			if (Math.Abs(transform.position.x - _oldPosition.x) > _moveStep || Math.Abs(transform.position.y - _oldPosition.y) > _moveStep)
			{
				if (OnCameraTranslate != null)
				{
					// The deltas are old minus new, so moving the camera right by 1 reports deltaX
					// -1.
					var _deltaX = _oldPosition.x - transform.position.x;
					var _deltaY = _oldPosition.y - transform.position.y;
					OnCameraTranslate(_deltaX, _deltaY);
				}
				// The stored position updates even when nobody is subscribed, so small moves add
				// up only until a report.
				_oldPosition = transform.position;
				return;
			}
			if (Math.Abs(cameraComponent.orthographicSize - _oldCameraSize) > _cameraZoomStep)
			{
				OnCameraZoom?.Invoke();
				_oldCameraSize = cameraComponent.orthographicSize;
			}
		}
	}
}
