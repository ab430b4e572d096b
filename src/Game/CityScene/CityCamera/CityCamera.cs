/*
 * Wires the city camera together. It owns a CameraMover and a CameraZoomer, chooses a touch or
 * mouse input system, and on Awake pans to the point of interest of the current kitchen. Each
 * LateUpdate forwards input to that system unless input is blocked or a popup is shown. The system
 * calls back into Zoom and MaxZoom here through IZoomable. CameraIsReady turns true once the
 * opening pan ends or no point is found, and scripted MoveTo calls block input until they finish.
 */
using Core;
using Core.UI;
using CookingQueen.Scripts.Game.CityScene.IsometricView;
using Game.CityScene.Customization;
using Game.Profiles;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Game.CityScene.CityCamera
{
    public class CityCamera : MonoBehaviour, IZoomable
    {
        [SerializeField] BoxCollider2D _cameraBounds;
        [SerializeField] Camera _cityCamera;
        [SerializeField, Range(0f, 5f), CameraSettings] private float zoomSpeedTouch;
        [SerializeField] private float zoomSpeedMouse;
        [SerializeField] private float zoomUpdateStep;
        /// <summary>
        /// Set while a scripted MoveTo runs; exposed through InputBlock.
        /// </summary>
        [SerializeField] private bool _inputBlock;
        [SerializeField] private bool _showGizmos;
        [SerializeField] private List<PointOfInterest> _pointOfInterests;
       
        public bool InputBlock {
            get
            {
                return _inputBlock;
            }
            set
            {
                _inputBlock = value;
            }
        }


        public bool CameraIsReady { get; private set; }

        public Camera MainGameCamera
        {
            get
            {
                return _cityCamera;
            }
        }

        private ICameraInputSystem movementSystem;
        [SerializeField] CameraMover _cameraMover;
        [SerializeField] CameraZoomer _cameraZoomer;

        private void Awake()
        {
            CameraIsReady = false;
            // Unparents the bounds collider so its world box no longer follows a parent transform.
            _cameraBounds.transform.SetParent(null);

            // Limits must exist before the first move is clamped, so the mover is set up before
            // the pan.
            _cameraMover.Init(_cityCamera, _cameraBounds.bounds, true);
            InitMovementSystem();
            MoveToCurrentPointOfInterest();
        }

        private void InitMovementSystem()
        {
            if (Input.touchSupported)
            {
                // Touch and mouse use separate zoom speeds, because pinch gives pixel distance
                // changes while the scroll wheel gives axis values.
                _cameraZoomer.Init(zoomSpeedTouch);
                movementSystem = new TouchMovementSystem(_cameraMover, this);
                return;
            }

            _cameraZoomer.Init(zoomSpeedMouse);
            movementSystem = new MouseMovementSystem(_cameraMover, this);
        }

        private void MoveToCurrentPointOfInterest()
        {
            // Falls back to scanning the scene when no points are assigned.
            if (_pointOfInterests.Count == 0)
                FindPointOfInterest();

            string kitchenName = Profile.main.CurrentLevelInfo.KitchenId;
            // For a locked kitchen, the previous kitchen's point is used instead.
            if (!Profile.main.IsUnlock(kitchenName))
            {
                kitchenName = Profile.main.CurrentLevelInfo.GetPreviousKitchen();
            }

            PointOfInterest poi = _pointOfInterests.Find(poi => poi.ID.Equals(kitchenName));

            if (poi != null)
            {
                MoveTo(poi.transform.position, () => { CameraIsReady = true; });
                return;
            }
            Debug.LogError("Not found POI for " + kitchenName);
            // The camera is marked ready anyway, so anything waiting on CameraIsReady is not left
            // stuck.
            CameraIsReady = true;
        }

        [ContextMenu(nameof(FindPointOfInterest))]
        private void FindPointOfInterest()
        {
            _pointOfInterests = FindObjectsOfType<PointOfInterest>().ToList();
        }

        private void OnEnable()
        {
            CustomizationController.main.RegisterCityCamera(this);
        }

        private void OnDisable()
        {
            CustomizationController controller = CustomizationController.main;
            // The controller is checked for null before unregistering.
            if (controller != null)
            {
                controller.RegisterCityCamera(null);
            }
        }

        private void LateUpdate()
        {
            if (InputBlock || PopupController.main.isPopupShown)
                return;

            movementSystem.Update();
        }

        public void MoveTo(Vector3 pos, Action onCameraMoved)
        {
            // When already within 0.1 units, the callback runs at once and input stays free.
            if (Vector3.Distance(transform.position, pos) < 0.1f)
            {
                onCameraMoved?.Invoke();
                return;
            }

            InputBlock = true;
            // Appended after the caller's callback, so input unblocks after that callback runs.
            onCameraMoved += () => { InputBlock = false; };
            _cameraMover.MoveTo(pos, onCameraMoved);
        }
        public void Zoom(float offset)
        {
            // Filters tiny deltas, including the zero scroll sent on every mouse frame.
            if (Mathf.Abs(offset) < zoomUpdateStep) { return; }
            // ReCalcBorder runs during the zoom tween so the move limits track the changing view
            // size.
            _cameraZoomer.Zoom(offset, _cameraMover.ReCalcBorder);
        }

        public void MaxZoom()
        {
            _cameraZoomer.MaxZoom();
        }

        private void OnDrawGizmos()
        {
            if (_showGizmos)
            {
                if (_cityCamera == null) _cityCamera = GetComponent<Camera>();
                if (_cameraBounds == null)
                    _cameraBounds = GetComponentInChildren<BoxCollider2D>() ?? new GameObject("CameraBorder").AddComponent<BoxCollider2D>();


                // In edit mode the mover is re-initialised without the tween, so the gizmos follow
                // inspector edits.
                if (!Application.isPlaying)
                    _cameraMover.Init(_cityCamera, _cameraBounds.bounds, false);
                _cameraMover.DrawGizmos();
            }
        }
    }
}
