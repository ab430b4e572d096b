/*
 * Shows one sprite-rendered city object in whichever customization state the profile has saved for
 * its GameObject name. Each time it starts or is enabled, it picks the saved sprite name or the
 * default and adds a rotation suffix. It then shows that sprite, or hands it to the building
 * effect while a timer named after the object exists. ChangeState, reached through
 * ApplyCustomization, saves the next state index and sprite, starts a build timer when the state
 * has a time and registers it with CustomizationController, then plays the state's effect.
 * DisableBuildingState ends the building look once that timer has elapsed.
 */
using System;
using System.Collections.Generic;
using Core;
using CookingQueen.Scripts.Game.CityScene.IsometricView;
using DG.Tweening;
using Game;
using Game.Profiles;
using Game.Timing;
using UnityEngine;
using Object = System.Object;

namespace Game.CityScene.Customization
{
    [RequireComponent(typeof(SpriteRenderer))]
    public class StatefulObject : MonoBehaviour
    {
        [SerializeField]
        private List<Sprite>            _states;
        [SerializeField]
        private string                  _defaultState = "";
        [SerializeField]
        private float                   _fallingHeigth = 5;
        [SerializeField]
        private float                   _fallingTime = 1.5f;

        private IsometricObject         _isometricObject;

        private SpriteRenderer          _objRenderer;
        private Transform               _transform;
        
        /// <summary>
        /// Falling returns the object to these values, so SetPositions must run before a Falling
        /// state is applied.
        /// </summary>
        private int                     _baseSortingOrder;
        private Vector3                 _basePosition;

        [SerializeField]
        private ObjectRotation          _rotation;
        
        private void Awake()
        {
            _isometricObject = GetComponent<IsometricObject>();
            _objRenderer        = GetComponent<SpriteRenderer>();
            _transform          = GetComponent<Transform>();
        }

        private void Start()
        {
            ApplySavedState();
        }

        public void SetPositions()
        {
            _baseSortingOrder   = GetComponent<SpriteRenderer>().sortingOrder;
            _basePosition       = GetComponent<Transform>().localPosition;
        }
        
        private void ApplySavedState()
        {
            if (Application.isPlaying)
            {
                var spriteName = Profile.main.HasStateName(gameObject.name) ? 
                    Profile.main.GetObjectStateName(gameObject.name) : _defaultState;
                LongRunningTimer timer = InGameTimers.main.GetTimer(gameObject.name + "_Timer");

                // An empty saved name hides the object, which is how invisible states persist.
                if (string.IsNullOrEmpty(spriteName))
                {
                    _objRenderer.enabled = false;
                }
                else
                {
                    _objRenderer.enabled = true;
                    
                    // Example: a saved name of Roof with Left rotation looks up Roof_L.
                    if (_rotation != ObjectRotation.None)
                        spriteName += _rotation == ObjectRotation.Left ? "_L" : "_R";

                    // While a build timer still exists, the target sprite goes to the building
                    // effect instead of replacing the current one.
                    if (timer != null)
                        BuildingState(_states.Find(s => s.name.Equals(spriteName)));
                    else
                        _objRenderer.sprite = _states.Find( s => s.name.Equals(spriteName) );
                }
            }
            else
            {
                // Outside play mode the profile is not read and the object is simply shown.
                _objRenderer.enabled = true;
            }

            if (_isometricObject != null)
            {
                _isometricObject.UpdateSpriteEffects();
            }
        }

        private void OnEnable()
        {
            // Reapplying here brings an object that was inactive during a change up to date with
            // its saved state.
            ApplySavedState();
        }

        public void ApplyCustomization(DCustomization customization, int currentState)
        {
            // currentState is the index of the state to apply; the object saves currentState + 1
            // as its new progress.
            if (customization.States.Length <= currentState)
            {
                Debug.LogError("ApplyCustomization to " + gameObject.name + " currentState " + currentState + " / " +
                               customization.States.Length);
                return;
            }

            ChangeState(customization.States[currentState], currentState + 1);
        }

        private void ChangeState(CustomizationState newState, int state)
        {
            // No sprite, effect Invisible or sprite "Invisible" all hide the object but still advance its
            // saved state.
            if (string.IsNullOrEmpty(newState.SpriteForState) || newState.EffectToState == EffectForState.Invisible ||
                newState.SpriteForState.Equals("Invisible"))
            {
                Profile.main.SetObjectState(gameObject.name, state, string.Empty);
                _objRenderer.enabled = false;
                
                if (_isometricObject != null)
                {
                    _isometricObject.UpdateSpriteEffects();
                }
                
                return;
            }
            
            string spriteName = newState.SpriteForState;
            if (_rotation != ObjectRotation.None)
                spriteName = newState.SpriteForState + (_rotation == ObjectRotation.Left ? "_L" : "_R");
            
            // A missing sprite aborts before anything is saved, so the step can be applied again.
            var sprite = _states.Find(s => s.name.Equals(spriteName));
            if (sprite == null)
            {
                Debug.LogError("Sprite for State by id " + spriteName + " not found on " + gameObject.name);
                return;
            }
            
            // The sprite name is saved without the rotation suffix; ApplySavedState adds it back.
            Profile.main.SetObjectState(gameObject.name, state, newState.SpriteForState);
            
            if (newState.TimeToState > 0)
            {
                var timer = InGameTimers.main.GetTimer(gameObject.name + "_Timer");
                
                // An existing timer is kept as it is, so a later timed step does not restart it.
                if (timer == null)
                {
                    timer = InGameTimers.main.CreateTimer(gameObject.name + "_Timer", newState.TimeToState);
                    CustomizationController.main.AddTimerForStatefulObject(this, timer);
                }
            }
            
            if (_isometricObject != null)
            {
                _isometricObject.UpdateSpriteEffects();
            }
            
            // An inactive object keeps its old look for now; OnEnable applies the saved state
            // later.
            if (gameObject.activeInHierarchy == false)
                return;
            
            switch (newState.EffectToState)
            {
                case EffectForState.Default:
                    // The effect needs play mode and an on-screen renderer; the sprite changes
                    // either way.
                    if (Application.isPlaying)
                    {
                        if (_objRenderer.isVisible)
                            CitySceneEffectsController.main.PlayDefaultEffect(transform.position);
                    }
                    
                    _objRenderer.sprite = sprite;
                    _objRenderer.enabled = true;
                    break;
                
                case EffectForState.Falling:
                    _objRenderer.sprite = sprite;

                    // The object draws on the effects layer while it falls, then returns to its
                    // own layer and sorting order when the move ends.
                    _objRenderer.sortingLayerName = "CityScene_Effects";
                    _objRenderer.sortingOrder = 1;
                    _objRenderer.color = new Color(_objRenderer.color.r, _objRenderer.color.g, _objRenderer.color.b, 0);
                    // Example: with a height of 5, the object starts 5 units higher, fades in over
                    // 0.5 seconds and moves back to _basePosition over _fallingTime seconds.
                    _transform.localPosition += new Vector3(0, _fallingHeigth, 0);
                    _objRenderer.enabled = true;
                    
                    _objRenderer.DOFade(1, 0.5f);
                    _transform.DOLocalMove(_basePosition, _fallingTime).OnComplete(() =>
                    {
                        _objRenderer.sortingLayerName = "CityScene_Object";
                        _objRenderer.sortingOrder = _baseSortingOrder;
                        
                        CitySceneEffectsController.main.PlayFalldownEffect(_transform.position);
                    });
                    break;
                
                case EffectForState.Building:
                    BuildingState(sprite);
                    break;
            }
            
            if (_isometricObject != null)
            {
                _isometricObject.UpdateSpriteEffects();
            }
        }

        public void SetRotation(ObjectRotation rotation)
        {
            _rotation = rotation;
        }
        
        private void BuildingState(Sprite spriteForState)
        {
            // With nothing shown yet, the default sprite serves as the look the building effect
            // starts from.
            if (_objRenderer.sprite == null || String.IsNullOrEmpty(_objRenderer.sprite.name))
            {
                var defaultSkin = _states.Find(s => s.name.Equals(_defaultState));
                
                if (defaultSkin == null)
                {
                    Debug.LogError("Type Building but not set defaultSkin and current skin is empty");
                }

                _objRenderer.sprite = defaultSkin;
            }
            
            _objRenderer.enabled = true;
            
            CitySceneEffectsController.main.PlayBuildingEffect(transform.position, _objRenderer, spriteForState);
        }

        public void DisableBuildingState()
        {
            var timer = InGameTimers.main.GetTimer(gameObject.name + "_Timer");

            // The timer must exist and have elapsed; a running timer leaves the building look in
            // place.
            if (timer.elapsed == false)
            {
                Debug.LogError("Can't disable Building State on " + gameObject.name + "timer is " + timer.secondsToEnd);
                return;
            }

            InGameTimers.main.RemoveTimer(gameObject.name + "_Timer");
            
            // The saved sprite name, or the default when none is saved, becomes the finished look.
            var spriteName = Profile.main.HasStateName(gameObject.name) ? 
                Profile.main.GetObjectStateName(gameObject.name) : _defaultState;

            CitySceneEffectsController.main.DisableBuildingEffect(_objRenderer, 
                _states.Find(s => s.name.Equals(spriteName)));
        }
    }
}
