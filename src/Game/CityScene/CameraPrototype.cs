/*
 * Pans and zooms an orthographic city camera from touch or mouse input, with rubber-band bounces
 * at the edges. Update sends input to HandleTouch or HandleMouse unless the pointer is over UI.
 * Drags become MoveCamera calls, and pinches or the scroll wheel become ZoomCamera calls. Both
 * paths end in DOTween tweens. CheckCameraBounds clamps a target position to the pan limits
 * widened by the current scroll bounds. ZoomCamera tweens the orthographic size and recomputes
 * those scroll bounds, so a closer zoom allows a wider pan, and _touch, true while a finger or
 * button is down, holds off the zoom spring-back.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;

namespace Game.CityScene
{
    public class CameraPrototype : MonoBehaviour
    {
        [SerializeField] private float _scrollMoveSpeed = 8f;
        [SerializeField] private float _zoomSpeedTouch = 0.3f;
        [SerializeField] private float _zoomSpeedMouse = 30f;
        [SerializeField] private float _zoomTime = 1f;
        [SerializeField] private Vector2 _zoomBoundsForSmallScreen = new Vector2(6.5f, 13f);
        [SerializeField] private Vector2 _zoomBoundsForLargeScreen = new Vector2(7.5f, 15f);
        /// <summary>
        /// Lets the orthographic size overshoot the zoom bounds by x below the lower bound and by y
        /// above the upper one before springing back.
        /// </summary>
        [SerializeField] private Vector2 _zoomBounce = new Vector2(1f, 1f);
        [SerializeField] private float _zoomBounceTime = 0.3f;
        /// <summary>
        /// Width of the band just inside each pan limit: a target that lands in it is first
        /// reached, then settled back to the band's inner edge.
        /// </summary>
        [SerializeField] private Vector2 _scrollBounce = new Vector2(1f, 1f);
        [SerializeField] private float _scrollBounceTime = 0.3f;
        [SerializeField] private float _scrollLimitXMin = -7.8f;
        /// <summary>
        /// Kept as set in the inspector; the clamp below uses the smaller of Min and Max as the lower
        /// and the larger as the upper value.
        /// </summary>
        [SerializeField] private float _scrollLimitXMax = -78.5f;
        [SerializeField] private float _scrollLimitYMin = 15.5f;
        [SerializeField] private float _scrollLimitYMax = 29.5f;

        /// <summary>
        /// x is the smallest and y the largest orthographic size the camera settles at.
        /// </summary>
        private Vector2 _currentZoomBounds;
        /// <summary>
        /// How far past the configured pan limits the camera may go, x horizontally and y
        /// vertically; both shrink to zero at the largest zoom.
        /// </summary>
        private Vector2 _currentScrollBounds;
        private Camera _camera;
        private Vector3 _lastPanPosition;
        private int _panFingerId;
        private bool _wasZoomingLastFrame;
        private Vector2[] _lastZoomPositions;
        private Tweener _zoomCameraTween;
        private Tweener _moveCameraTween;
        /// <summary>
        /// True while a finger or the left mouse button is held; zoom spring-backs wait while it is
        /// set.
        /// </summary>
        private bool _touch;

        private void Awake()
        {
            _camera = GetComponent<Camera>();

            // A 5-inch phone gets the 6.5 to 13 bounds and a 10-inch tablet gets 7.5 to 15.
            _currentZoomBounds = DeviceDiagonalSizeInInches() < 7 ? _zoomBoundsForSmallScreen : _zoomBoundsForLargeScreen;
            // Horizontal slack is twice the vertical. With bounds 7.5 to 15 and a starting size of
            // 10, the scroll bounds are (10, 5).
            _currentScrollBounds = new Vector2((_currentZoomBounds.y - _camera.orthographicSize) * 2f, _currentZoomBounds.y - _camera.orthographicSize);
        }

        private void Update()
        {

            // A device that reports touch support uses only touch input, and any other device uses
            // only the mouse.
            if (Input.touchSupported)
            {
                if (Input.touchCount > 0)
                {
                    // UI under the first finger blocks all camera input for that frame.
                    if (!EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId))
                    {
                        HandleTouch();
                    }
                }
            }
            else
            {
                if (!EventSystem.current.IsPointerOverGameObject())
                {
                    HandleMouse();
                }
            }


        }



        private void HandleTouch()
        {
            switch (Input.touchCount)
            {

                case 1: // Single touch

                    _wasZoomingLastFrame = false;
                    Touch touch = Input.GetTouch(0);
                    // Only the finger that began the pan can move it or end it; other fingers'
                    // phases are ignored.
                    if (touch.phase == TouchPhase.Began)
                    {
                        _touch = true;
                        _lastPanPosition = touch.position;
                        _panFingerId = touch.fingerId;
                    }
                    else if ((touch.fingerId == _panFingerId) && ((touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)))
                    {
                        _touch = false;
                    }
                    else if ((touch.fingerId == _panFingerId) && (touch.phase == TouchPhase.Moved))
                    {
                        _touch = true;
                        MoveCamera(touch.position);
                    }
                    break;

                case 2: // Double touch
                    Vector2[] _newPositions = new Vector2[] { Input.GetTouch(0).position, Input.GetTouch(1).position };
                    // The first two-finger frame only stores the baseline, so the camera does not
                    // jump when the second finger lands.
                    if (!_wasZoomingLastFrame)
                    {
                        _lastZoomPositions = _newPositions;
                        _wasZoomingLastFrame = true;
                    }
                    else
                    {
                        var newDistance = Vector2.Distance(_newPositions[0], _newPositions[1]);
                        var oldDistance = Vector2.Distance(_lastZoomPositions[0], _lastZoomPositions[1]);
                        // Spreading the fingers gives a positive offset, which shrinks the size
                        // and zooms in. Going from 200 px to 220 px at speed 0.3 lowers the size
                        // by 6 before clamping.
                        var offset = newDistance - oldDistance;
                        ZoomCamera(offset, _zoomSpeedTouch);
                        _lastZoomPositions = _newPositions;
                    }
                    break;

                default: // End touch
                    // Zero fingers or three or more reset the pinch baseline, so the next pinch
                    // starts fresh.
                    _wasZoomingLastFrame = false;
                    break;
            }
        }

        private void HandleMouse()
        {
            if (Input.GetMouseButtonDown(0))
            {
                _touch = true;
                _lastPanPosition = Input.mousePosition;
            }
            else if (Input.GetMouseButtonUp(0))
            {
                _touch = false;
            }
            else if (Input.GetMouseButton(0))
            {
                MoveCamera(Input.mousePosition);
            }

            // The wheel is read every frame, but ZoomCamera ignores values under 0.01, so an idle
            // wheel does nothing.
            float scrollWheelOffset = Input.GetAxis("Mouse ScrollWheel");
            ZoomCamera(scrollWheelOffset, _zoomSpeedMouse);
        }


        private void MoveCamera(Vector3 newPanPosition)
        {
            // Subtracting the new position from the last one moves the camera against the drag, so
            // the scene follows the pointer.
            Vector3 offset = _camera.ScreenToViewportPoint(_lastPanPosition - newPanPosition);
            // Only the drag direction counts: each call steps half the orthographic size, e.g. 5
            // units at size 10, however short the drag. A zero drag normalizes to zero and gives
            // no step.
            CheckCameraBounds(transform.position + offset.normalized * _camera.orthographicSize / 2);
            _lastPanPosition = newPanPosition;
        }

        private void CheckCameraBounds(Vector3 position)
        {
            // Limits are widened by the scroll bounds. With the default X and Y values and scroll
            // bounds (10, 5), x stays in -88.5 to 2.2 and y in 10.5 to 34.5.
            float xLimitMin = Mathf.Min(_scrollLimitXMin, _scrollLimitXMax) - _currentScrollBounds.x;
            float xLimitMax = Mathf.Max(_scrollLimitXMin, _scrollLimitXMax) + _currentScrollBounds.x;
            float yLimitMin = _scrollLimitYMin - _currentScrollBounds.y;
            float yLimitMax = _scrollLimitYMax + _currentScrollBounds.y;

            Vector3 pos = position;
            pos.x = Mathf.Clamp(position.x, xLimitMin, xLimitMax);
            pos.y = Mathf.Clamp(position.y, yLimitMin, yLimitMax);
            // z is pinned to -10 on every move.
            pos.z = -10;

            float distance = Vector3.Distance(transform.position, pos);

            // Moves of 0.1 units or less are dropped, which leaves any running tween untouched.
            if (distance > 0.1f)
            {
                if (_moveCameraTween != null && _moveCameraTween.IsPlaying())
                {
                    _moveCameraTween.Kill(false);
                }
                // Duration grows with distance: 5 units at speed 8 take 0.625 s.
                float duration = distance / _scrollMoveSpeed;


                // A target inside the bounce band of any limit is reached first and then settled
                // inward. With xLimitMax 2.2 and bounce 1, a target at 2.0 ends at 1.2.
                if (
                    pos.x > xLimitMax - _scrollBounce.x ||
                    pos.y > yLimitMax - _scrollBounce.y ||
                    pos.x < xLimitMin + _scrollBounce.x ||
                    pos.y < yLimitMin + _scrollBounce.y
                    )
                {
                    _moveCameraTween = transform.DOMove(pos, duration).OnComplete(() =>
                    {
                        Vector3 posBounce = pos;
                        posBounce.x = Mathf.Clamp(pos.x, xLimitMin + _scrollBounce.x, xLimitMax - _scrollBounce.x);
                        posBounce.y = Mathf.Clamp(pos.y, yLimitMin + _scrollBounce.y, yLimitMax - _scrollBounce.y);
                        posBounce.z = -10;
                        // The settle tween replaces _moveCameraTween, so a new move can still kill
                        // it.
                        _moveCameraTween = this.transform.DOMove(posBounce, _scrollBounceTime);
                    });
                }
                else
                {
                    _moveCameraTween = transform.DOMove(pos, duration);
                }
            }
        }

        private void ZoomCamera(float offset, float speed)
        {
            // Tiny offsets return before any running zoom tween is killed.
            if (Mathf.Abs(offset) < 0.01f)
                return;

            // The clamp allows overshoot: with bounds 7.5 to 15 and bounce 1, the target stays
            // within 6.5 to 16.
            float newZoom = Mathf.Clamp(_camera.orthographicSize - offset * speed, _currentZoomBounds.x - _zoomBounce.x, _currentZoomBounds.y + _zoomBounce.y);
            if (_zoomCameraTween != null && _zoomCameraTween.IsPlaying())
            {
                _zoomCameraTween.Kill(false);
            }

            // Past either bound, the size tweens to the overshoot and then springs back to the
            // bound over _zoomBounceTime, unless a finger or button is still down. The spring-back
            // tween is not kept in _zoomCameraTween.
            if (newZoom > _currentZoomBounds.y)
            {
                _zoomCameraTween = _camera.DOOrthoSize(newZoom, _zoomTime);
                _zoomCameraTween.OnComplete(() =>
                {
                    if (_touch)
                        return;
                    _camera.DOOrthoSize(_currentZoomBounds.y, _zoomBounceTime);
                });
                // Set to the bound so the scroll bounds below match where the size finally
                // settles.
                newZoom = _currentZoomBounds.y;
            }
            else if (newZoom < _currentZoomBounds.x)
            {
                _zoomCameraTween = _camera.DOOrthoSize(newZoom, _zoomTime);
                _zoomCameraTween.OnComplete(() =>
                {
                    if (_touch)
                        return;
                    _camera.DOOrthoSize(_currentZoomBounds.x, _zoomBounceTime);
                });
                newZoom = _currentZoomBounds.x;
            }
            else
            {
                _zoomCameraTween = _camera.DOOrthoSize(newZoom, _zoomTime);
            }
            // With bounds 7.5 to 15, a newZoom of 12 gives scroll bounds (6, 3), and 15 gives (0,
            // 0).
            _currentScrollBounds = new Vector2((_currentZoomBounds.y - newZoom) * 2, _currentZoomBounds.y - newZoom);
            // When the zoom tween starts, the current position is re-clamped to the new limits,
            // which pulls the camera inward on zoom-out.
            _zoomCameraTween.OnStart(() =>
            {
                CheckCameraBounds(transform.position);
            });
        }

        public static float DeviceDiagonalSizeInInches()
        {

            // Pixels divided by dots per inch give inches per side. 1080x1920 at 440 dpi gives
            // about 2.45 by 4.36, a diagonal near 5.0. A dpi of 0 makes these float divisions
            // infinite, so Awake picks the large-screen bounds.
            float screenWidth = Screen.width / Screen.dpi;
            float screenHeight = Screen.height / Screen.dpi;
            float diagonalInches = Mathf.Sqrt(Mathf.Pow(screenWidth, 2) + Mathf.Pow(screenHeight, 2));

            Debug.Log("Device screen size: " + diagonalInches + " inches");
            return diagonalInches;
        }
    }
}
