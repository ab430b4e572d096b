/*
 * Camera moves follow touch start, move deltas and finish, or jump to a touch position.
 */
using UnityEngine;

namespace Game.CityScene.CityCamera
{
    public interface ICameraMover
    {
        void StartTouch();
        void MoveTouch(Vector2 touchDeltaPosition);
        void Finishtouch(Vector2 touchDeltaPosition);
        void MoveToPosition(Vector2 touchPosition);
    }
}
