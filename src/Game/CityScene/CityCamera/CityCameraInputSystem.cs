/*
 * Shared drag handling for mouse and touch. Subclasses supply the pointer position and call the
 * down, hold and up handlers each frame. These stop any tween, pass per-frame pixel deltas to the
 * mover, and hand the final delta over for inertia.
 */
using UnityEngine;

namespace Game.CityScene.CityCamera
{
    public abstract class CityCameraInputSystem:ICameraInputSystem
    {
        protected ICameraMover cameraMover;
        protected IZoomable cameraZoomer;
        protected abstract Vector2 currentClickPosition { get; }
        protected Vector2 lastClickPosition;

        public abstract void Update();

        public CityCameraInputSystem(ICameraMover cityCamera, IZoomable cameraZoomer)
        {
            cameraMover = cityCamera;
            this.cameraZoomer = cameraZoomer;
        }

        protected virtual void HandleDownClick()
        {
            cameraMover.StartTouch();
            lastClickPosition = currentClickPosition;
        }

        protected virtual void HandleClick()
        {
            Vector3 delta = currentClickPosition- lastClickPosition;

            // With zero movement the mover is skipped and the last position is kept.
            if (Mathf.Abs(delta.x) > 0 || Mathf.Abs(delta.y) > 0)
            {
                cameraMover.MoveTouch(delta);
                lastClickPosition = currentClickPosition;
            }
        }

        protected virtual void HandleUpClick()
        {
            // lastClickPosition was updated on every move, so this is only the movement since the
            // last handled frame.
            cameraMover.Finishtouch(currentClickPosition - lastClickPosition);
        }
    }
}
