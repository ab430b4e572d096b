/*
 * Abstract component that moves a product to a position and scale, exposing an OnFinished
 * callback.
 */
using UnityEngine;

namespace Game.Kitchen.Core {
    public abstract class ProductTransferAnimation : MonoBehaviour {

        public delegate void OnFinishedDelegate();

        public OnFinishedDelegate OnFinished;

        public abstract void MoveTo(Vector3 position, Vector3 scale);
    }
}
