/*
 * Keeps the city camera's 2D position inside a border box while dragging, and springs it back into
 * an inner luft box after a gesture. Init stores the camera and border bounds and calls
 * CalcBorders, which derives X/Y limits that keep the view inside the border and also builds the
 * smaller luft box. ReCalcBorder repeats this when zoom changes the visible size. Touch calls
 * arrive as StartTouch, then MoveTouch each frame, then Finishtouch. Every animated move goes
 * through moveTweener, runs in LateUpdate and keeps z at -10.
 */
using DG.Tweening;
using Newtonsoft.Json.Linq;
using System;
using UnityEngine;

namespace Game.CityScene.CityCamera
{
    [Serializable]
    public class CameraMover : ICameraMover
    {
        private Bounds _cameraBorderBounds;
        private Tweener moveTweener;
        private Bounds _luftCameraBounds;
        private Core.MinMax _limitX;
        private Core.MinMax _limitY;
        private Camera _cityCamera;
        private Vector3 _closetPoint;
        [SerializeField] private Ease _ease;
        /// <summary>
        /// Fraction of the release delta that is turned into a coasting move.
        /// </summary>
        [SerializeField, Range(0f, 2), CameraSettings] private float _inercia = 0.5f;
        [SerializeField, CameraSettings, Range(0f, 5f)] private float _inerciaMoveTime = 0.1f;
        [SerializeField, CameraSettings, Range(0f, 5f)] private float _backSlashTime = 0.5f;
        /// <summary>
        /// Amount shaved off each limit range to size the luft box.
        /// </summary>
        [SerializeField] private Vector2 _backslash = new Vector2(100, 100);
        public float LuftDistance;

        private Vector3 CameraPosition
            => _cityCamera.transform.position;

        /// <summary>
        /// True when the camera lies outside the luft box, which triggers the spring-back.
        /// </summary>
        private bool InsideLuft
            => !_luftCameraBounds.Contains(CameraPosition);
      

        public void Init(Camera cityCamera, Bounds cameraBounds, bool playMode)
        {
            _cityCamera = cityCamera;
            if (playMode)
            {
                // A zero-distance tween to the current position, so StartTouch has a tweener to
                // kill; edit-mode calls skip it.
                moveTweener = _cityCamera.transform.DOMove(CameraPosition, 0.5f).SetUpdate(UpdateType.Late);
            }
            _cameraBorderBounds = cameraBounds;
            CalcBorders();
        }

        private void CalcBorders()
        {
            // This is the full visible world size; halving it puts each limit half a view inside
            // the border edge.
            var sizeAll = _cityCamera.CalcSizeAvalaibleCameraPositionArea();
            sizeAll *= 0.5f;

            // Example: border center x 0 and extents 50 with a visible width of 40 gives a half
            // width of 20, so Min is -30 and Max is 30.
            _limitX = new Core.MinMax()
            {
                Max = _cameraBorderBounds.center.x + _cameraBorderBounds.extents.x - sizeAll.x,
                Min = _cameraBorderBounds.center.x - _cameraBorderBounds.extents.x + sizeAll.x
            };

            _limitY = new Core.MinMax()
            {
                Min = _cameraBorderBounds.center.y - _cameraBorderBounds.extents.y + sizeAll.y,
                Max = _cameraBorderBounds.center.y + _cameraBorderBounds.extents.y - sizeAll.y
            };

            var pos = _cameraBorderBounds.center;
            pos.z = -10;
           
            // Centered on the border, the luft box is sized from each limit range minus
            // _backslash.
            _luftCameraBounds = new Bounds(pos, new Vector3(_limitX.Delta - _backslash.x, _limitY.Delta - _backslash.y));
        }

        private Vector3 FixPositionInBounds(Vector3 newPosition)
        {
            newPosition.x = Mathf.Clamp(newPosition.x, _limitX.Min, _limitX.Max);
            newPosition.y = Mathf.Clamp(newPosition.y, _limitY.Min, _limitY.Max);
            newPosition.z = -10;
            return newPosition;
        }

        public void ReCalcBorder()
        {
            CalcBorders();
            if (InsideLuft) { DoMoveLuft(); }
        }

        public void StartTouch()
        {
            moveTweener.Kill();
        }

        public void MoveTouch(Vector2 touchDeltaPosition)
        {
            // Converts the pixel delta to world units at 2*orthographicSize/pixelHeight per pixel.
            // With size 5 at a height of 1000 px that is 0.01, so a 100 px drag moves 1 unit.
            // Subtracting the delta makes the scene follow the finger.
            var move = CameraPosition - _cityCamera.transform.TransformDirection(touchDeltaPosition * _cityCamera.orthographicSize / _cityCamera.pixelHeight * 2);
            _cityCamera.transform.position = FixPositionInBounds(move);
        }

        public void MoveToPosition(Vector2 touchPosition)
        {
            var position = _cityCamera.ScreenToWorldPoint(touchPosition);
            // A target outside the luft box is pulled to the box's nearest point, then clamped to
            // the limits.
            position = FixPositionInsifeLuft(position);

            MoveTo(position, null, GlobalSettings.main.doubleTouchAnimationTime);
        }

        private Vector3 FixPositionInsifeLuft(Vector3 position)
        {
            if (_luftCameraBounds.Contains(position)) { return position; }
            var fix = _luftCameraBounds.ClosestPoint(position);
            fix = FixPositionInBounds(fix);
            return fix;
        }

        public void Finishtouch(Vector2 touchDeltaPosition)
        {
            // Outside the luft box the camera springs back instead of coasting.
            if (InsideLuft)
            {
                DoMoveLuft();
                return;
            }

            // Less than one pixel of release movement gives no inertia.
            if (touchDeltaPosition.sqrMagnitude < 1)
                return;

            // The screen delta, scaled by _inercia, is applied directly as a world offset.
            var delta = touchDeltaPosition * _inercia;
            var move = FixPositionInBounds(_cityCamera.transform.position - (Vector3)delta);

            // After coasting, the camera springs back if it ended outside the luft box.
            moveTweener = _cityCamera.transform.DOMove(move, _inerciaMoveTime).SetUpdate(UpdateType.Late).SetEase(_ease).
                OnComplete(() => { if (InsideLuft) { DoMoveLuft(); } });  
        }


        private void DoMoveLuft()
        {
            // Stored so the gizmo can show the last spring-back target.
            _closetPoint = _luftCameraBounds.ClosestPoint(CameraPosition);
            _closetPoint = FixPositionInBounds(_closetPoint);
            moveTweener = _cityCamera.transform.DOMove(_closetPoint, _backSlashTime).SetUpdate(UpdateType.Late);
        }

        public void MoveTo(Vector3 pos, Action onCameraMoved, float movingTime = 1f)
        {
            moveTweener.Kill();

            pos = FixPositionInBounds(pos);

            // onCameraMoved runs only if this tween completes; a Kill before then drops the
            // callback.
            moveTweener = _cityCamera.transform.DOMove(pos, movingTime).SetUpdate(UpdateType.Late)
                .OnComplete(() => { onCameraMoved?.Invoke(); });

        }
        public void DrawGizmos()
        {
            // Skips drawing until Init has supplied a camera.
            if (_cityCamera == null)
                return;
            Gizmos.color = Color.red;
            Gizmos.DrawWireCube(_cameraBorderBounds.center, _cameraBorderBounds.size);

            Gizmos.color = Color.blue;
            Gizmos.DrawWireCube(_luftCameraBounds.center, _luftCameraBounds.size);

            // Magenta outlines the rectangle that the camera position is clamped to.
            Gizmos.color = Color.magenta;
            Gizmos.DrawLine(new Vector3(_limitX.Min, _limitY.Min), new Vector3(_limitX.Min, _limitY.Max));
            Gizmos.DrawLine(new Vector3(_limitX.Min, _limitY.Max), new Vector3(_limitX.Max, _limitY.Max));
            Gizmos.DrawLine(new Vector3(_limitX.Max, _limitY.Max), new Vector3(_limitX.Max, _limitY.Min));
            Gizmos.DrawLine(new Vector3(_limitX.Max, _limitY.Min), new Vector3(_limitX.Min, _limitY.Min));

            Gizmos.color = Color.green;
            Gizmos.DrawSphere(_closetPoint, 2);
        }
    }
}
