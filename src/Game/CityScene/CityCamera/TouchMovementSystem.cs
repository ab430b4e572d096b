/*
 * Touch version of camera input: one finger drags, two fingers pinch to zoom, and other counts are
 * ignored. A drag follows only the finger that started it, tracked in lastTouchFingerId. A pinch
 * records both finger IDs and positions on the frame a finger lands, then zooms by the change in
 * their distance on later frames. Starting a pinch clears the drag finger, so the finger left
 * after a pinch neither moves nor flings the camera.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Game.CityScene.CityCamera
{
    public class TouchMovementSystem : CityCameraInputSystem
    {
        private int lastTouchFingerId;
        private Touch touch;
        /// <summary>
        /// The last touch read by HandleMove, which also serves as the base class's pointer
        /// position.
        /// </summary>
        protected override Vector2 currentClickPosition => touch.position;

        private Vector2[] lastZoomPositions = new Vector2[0];
        private List<int> lastZoomFingerIds = new List<int>(5);


        public TouchMovementSystem(ICameraMover cityCamera, IZoomable cameraZoomer):
            base(cityCamera,cameraZoomer)
        {

        }

       

        public override void Update()
        {
            switch (Input.touchCount)
            {
                case 1: HandleMove(); break;
                case 2: HandleZoom(); break;
               
            }  
        }
        
        private void HandleMove()
        {
            touch = Input.GetTouch(0);
            // Stationary touches, and moves or ends from another finger, do nothing.
            if (touch.phase == TouchPhase.Began)
            {
                HandleDownClick();
            }else if (touch.fingerId == lastTouchFingerId && touch.phase == TouchPhase.Moved)
            {
                HandleClick();
            }else if(touch.fingerId == lastTouchFingerId && touch.phase == TouchPhase.Ended)
            {
                HandleUpClick();
            }
        }

        protected override void HandleDownClick()
        {
            base.HandleDownClick();
            lastTouchFingerId = touch.fingerId;
        }

  
        private void HandleZoom()
        {
            Vector2[] touchPositions = 
                new Vector2[] { Input.GetTouch(0).position, Input.GetTouch(1).position };

            Touch first = Input.GetTouch(0);
            Touch second = Input.GetTouch(1);

            // The landing frame only records the start, so no zoom happens yet.
            if(first.phase == TouchPhase.Began || second.phase == TouchPhase.Began)
            {
                lastZoomPositions = new Vector2[] { first.position, second.position };
                lastZoomFingerIds.Clear();
                lastZoomFingerIds.Add(first.fingerId);
                lastZoomFingerIds.Add(second.fingerId);
                // Finger IDs are not negative, so -1 matches no later touch until a new Began.
                lastTouchFingerId = -1;
                return;
            }

            if (IsZoomRegistrated(first, second))
            {
                float currentDistance = Vector2.Distance(touchPositions[0], touchPositions[1]);
                float lastDistance = Vector2.Distance(lastZoomPositions[0], lastZoomPositions[1]);

                // Positive when the fingers spread: going from 200 px apart to 230 px gives 30,
                // which zooms in.
                float delta = currentDistance - lastDistance;
                
                cameraZoomer.Zoom(delta);

                lastZoomPositions = touchPositions;
            }     
        }


        private bool IsZoomRegistrated(Touch touchOne, Touch touchTwo)
        {


            // Both fingers must be the recorded pair and at least one must be moving; two
            // stationary fingers give no zoom.
            var sameFingers = lastZoomFingerIds.Contains(touchOne.fingerId) && lastZoomFingerIds.Contains(touchTwo.fingerId);
            var moving = (touchOne.phase == TouchPhase.Moved && touchTwo.phase == TouchPhase.Moved)
                || (touchOne.phase == TouchPhase.Stationary && touchTwo.phase == TouchPhase.Moved)
                || (touchOne.phase == TouchPhase.Moved && touchTwo.phase == TouchPhase.Stationary);
            return sameFingers && moving;
        }
    }
}
