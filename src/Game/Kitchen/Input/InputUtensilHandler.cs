/*
 * Base handler component that stores its interactive object cast to T; Init throws on an object of
 * another type.
 */
using UnityEngine;

namespace Game.Kitchen.Input {
    public abstract class InputUtensilHandler<T> : MonoBehaviour, IINputHandler where T: IInteractiveObject{
        
        protected T interactiveObject;
        
        public void Init(IInteractiveObject interactive) => interactiveObject = (T)interactive;
    }
}
