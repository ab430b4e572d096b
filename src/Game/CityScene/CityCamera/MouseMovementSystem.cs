/*
 * Mouse version of camera input: the left button drives dragging and the scroll wheel drives zoom,
 * both polled each LateUpdate through CityCamera.
 */
using UnityEngine;

namespace Game.CityScene.CityCamera
{
    public class MouseMovementSystem : CityCameraInputSystem
    {
        protected override Vector2 currentClickPosition => Input.mousePosition;

        public MouseMovementSystem(ICameraMover cityCamera, IZoomable cameraZoomer):
            base(cityCamera, cameraZoomer)
        {
           
        }

        public override void Update()
        {
            HandleMouse();
        }

        private void HandleMouse()
        {
            // Down is tested first because GetMouseButton is also true on the press frame.
            if (Input.GetMouseButtonDown(0))
            {
                HandleDownClick();
            }else
            if (Input.GetMouseButton(0))
            {
                HandleClick();
            }else
             if (Input.GetMouseButtonUp(0))
            {
                HandleUpClick();
            }

            float zoom = Input.GetAxis("Mouse ScrollWheel");
            // Sent every frame, even when zero; CityCamera.Zoom filters out small values.
            cameraZoomer.Zoom(zoom);
        }
    }
}
