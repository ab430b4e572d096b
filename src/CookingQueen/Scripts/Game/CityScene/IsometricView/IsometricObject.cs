/*
 * Keeps a city-scene sprite and its child shadow, self-shadow and light sprites layered and
 * matched. Awake finds the child renderers by name and puts all of them on one sorting layer. It
 * then sets their sorting order from world height, with the shadow below the object and the
 * self-shadow and light above it. Start, and later calls to UpdateSpriteEffects, show or hide the
 * effect renderers with the main renderer. When the main sprite's name has changed, they pick
 * effect sprites by name from the serialized lists, using the left or right side of an attached
 * RotatingObject. SetOffset re-runs the sorting with a new base.
 */
using System.Collections.Generic;
using System;
using Game.CityScene.Customization;

namespace CookingQueen.Scripts.Game.CityScene.IsometricView
{
    using UnityEngine;

    [RequireComponent(typeof(Renderer))]
    public class IsometricObject : MonoBehaviour
    {
        /// <summary>
        /// Candidate sprites for the ground shadow renderer, looked up by name; the first entry is
        /// the fallback when no name matches.
        /// </summary>
        [SerializeField]
        List<Sprite> _shadowSprites;
        /// <summary>
        /// Candidate sprites for the self-shadow renderer, looked up by name with no fallback.
        /// </summary>
        [SerializeField]
        List<Sprite> _selfShadowSprites;
        /// <summary>
        /// Candidate sprites for the light renderer, looked up by name with no fallback.
        /// </summary>
        [SerializeField]
        List<Sprite> _lightSprites;


        //Inner
        private SpriteRenderer _objRenderer;
        private SpriteRenderer _shadowRenderer;
        private SpriteRenderer _selfShadowRenderer;
        private SpriteRenderer _lightRenderer;
        /// <summary>
        /// True after effects were last switched on, so UpdateSpriteEffects re-enables them only on
        /// an off-to-on change and swaps sprites only while they are on.
        /// </summary>
        private bool _shadowsEnabled;
        /// <summary>
        /// Name of the main sprite the effect sprites were last chosen for; a different name
        /// triggers a new lookup.
        /// </summary>
        private string _lastSpriteName;

        /// <summary>
        /// Added to the height-based sorting order of the object and carried into each effect
        /// renderer except a shadow that uses its own fixed order.
        /// </summary>
        [SerializeField]
        private int _offset;
        /// <summary>
        /// When set, the shadow's sorting order is the absolute _shadowOffset instead of two below
        /// the object.
        /// </summary>
        [SerializeField]
        private bool _useShadowOffset;
        [SerializeField]
        private int _shadowOffset;


        public int Offset { get { return _offset; } }

        void Awake()
        {
            Initialize();
            UpdateSortingOrder();
            // Cached once; the sprite lookups use it to swap the left or right suffix instead of
            // appending to the full sprite name.
            _rotating = GetComponent<RotatingObject>();
            _hasRotation = _rotating != null;
        }

        private void Initialize()
        {
            // Guarded so the child search runs once, whether reached from Awake or from an
            // UpdateSpriteEffects call that comes first.
            if (!isInitialized)
            {
                _objRenderer = GetComponent<SpriteRenderer>();
                _objRenderer.sortingLayerName = "CityScene_Object";

                for (int i = 0; i < transform.childCount; i++)
                {
                    var child = transform.GetChild(i);
                    // Light and self-shadow children match on a name suffix, while the shadow
                    // child must be named exactly Renderer_sh; the tests are independent, so a
                    // later matching child overwrites an earlier one.
                    if (child.name.EndsWith("Renderer_light"))
                    {
                        _lightRenderer = child.GetComponent<SpriteRenderer>();
                        _lightRenderer.sortingLayerName = "CityScene_Object";
                    }
                    if (child.name.EndsWith("Renderer_ssh"))
                    {
                        _selfShadowRenderer = child.GetComponent<SpriteRenderer>();
                        _selfShadowRenderer.sortingLayerName = "CityScene_Object";
                    }
                    if (child.name.Equals("Renderer_sh"))
                    {
                        _shadowRenderer = child.GetComponent<SpriteRenderer>();
                        _shadowRenderer.sortingLayerName = "CityScene_Object";
                    }
                }
                isInitialized = true;
            }
        }

        void Start()
        {
            UpdateSpriteEffects();
        }

        private void UpdateSortingOrder()
        {
            // Example: y = -3.47 gives (int)-34.7 = -34, absolute value 34, plus an offset of 5
            // gives 39; the shadow then gets 37, the self-shadow 41 and the light 42.
            var order = Mathf.Abs((int)(transform.position.y * 10)) + _offset;
            _objRenderer.sortingOrder = order;
            
            if (_selfShadowRenderer != null )
            {
                _selfShadowRenderer.sortingOrder = order+2;    
            }
            
            if (_shadowRenderer != null)
            {
                if (_useShadowOffset)
                {
                    _shadowRenderer.sortingOrder = _shadowOffset;
                }
                else
                {
                    _shadowRenderer.sortingOrder = order-2;    
                }   
            }
            
            if (_lightRenderer != null)
            {
                _lightRenderer.sortingOrder = order+3;
            }
        }

        private void SwitchEffectsEnabled(bool isEnable)
        {
            _shadowsEnabled = isEnable;

            if (_selfShadowRenderer != null)
            {
                _selfShadowRenderer.enabled = isEnable;
            }
           
            if (_shadowRenderer != null)
            {
                _shadowRenderer.enabled = isEnable;
            }

            if (_lightRenderer != null)
            {
                _lightRenderer.enabled = isEnable;
            }
        }

        public void UpdateSpriteEffects()
        {
            if (isInitialized)
            {
                // A hidden main sprite hides its effects; a visible one turns them on only if they
                // were off, avoiding repeated writes.
                if (!_objRenderer.enabled)
                {
                    SwitchEffectsEnabled(false);
                }
                else if (!_shadowsEnabled)
                {
                    SwitchEffectsEnabled(true);
                }
                // Sprites are swapped only when effects are on and the main sprite's name differs
                // from the last one handled, so repeated calls cost only this comparison.
                if (_shadowsEnabled && _objRenderer.sprite != null && _lastSpriteName != _objRenderer.sprite.name)
                {
                    _lastSpriteName = _objRenderer.sprite.name;
                    SwitchSprites();
                }
            }
            else
            {
                Initialize();
                // Initialize sets isInitialized, so this recursion goes one level deep.
                UpdateSpriteEffects();
            }
        }

        public void SetOffset(int offset)
        {
            _offset = offset;
            UpdateSortingOrder();
        }

        private void SwitchShadows()
        {
            if (_shadowSprites.Count > 0)
            {
                var shadowName = _objRenderer.sprite.name + "_sh";

                if (_hasRotation)
                {
                    // Example: sprite Tree_L on an object facing right gives base Tree and shadow
                    // name Tree_sh_R; without a RotatingObject the name is Tree_L_sh.
                    var baseAssetName = _objRenderer.sprite.name.Replace("_L", String.Empty)
                                                   .Replace("_R", String.Empty);
                    var rotationSuffix = _rotating.CurrentRotation == ObjectRotation.Left ? "_L" : "_R";
                    shadowName = baseAssetName + "_sh" + rotationSuffix;
                }

                Sprite shadow = _shadowSprites.Find(s => s != null && s.name.Equals(shadowName));
                if(_shadowRenderer == null)
                    return;
                // An unmatched name falls back to the first shadow sprite instead of clearing the
                // renderer.
                if (shadow == null)
                {
                    shadow = _shadowSprites[0];
                }
                _shadowRenderer.sprite = shadow;
            }
        }

        private void SwitchSelfShadows()
        {
            if (_selfShadowSprites.Count > 0)
            {
                var ssShadowName = _objRenderer.sprite.name + "_ssh";

                if (_hasRotation)
                {
                    var baseAssetName = _objRenderer.sprite.name.Replace("_L", String.Empty)
                                                   .Replace("_R", String.Empty);
                    var rotationSuffix = _rotating.CurrentRotation == ObjectRotation.Left ? "_L" : "_R";
                    // The rotated lookup uses "_ssh" plus the current side's suffix.
                    ssShadowName = baseAssetName + "_ssh" + rotationSuffix;
                }

                // List.Find yields null when nothing matches, which clears the self-shadow
                // renderer's sprite.
                Sprite ssShadow = _selfShadowSprites.Find(s => s.name.Equals(ssShadowName));
                if (_selfShadowRenderer != null)
                {
                    _selfShadowRenderer.sprite = ssShadow;
                }
            }
        }

        private void SwitchLighs()
        {
            if (_lightSprites.Count > 0)
            {
                var lightName = _objRenderer.sprite.name + "_add_sl";

                if (_hasRotation)
                {
                    var baseAssetName = _objRenderer.sprite.name.Replace("_L", String.Empty)
                                                   .Replace("_R", String.Empty);
                    var rotationSuffix = _rotating.CurrentRotation == ObjectRotation.Left ? "_L" : "_R";
                    lightName = baseAssetName + "_add_sl" + rotationSuffix;
                }

                // Same naming scheme as the shadows with the _add_sl suffix; an unmatched name
                // clears the light sprite.
                Sprite light = _lightSprites.Find(s => s.name.Equals(lightName));
                _lightRenderer.sprite = light;
            }
        }

        /// <summary>
        /// Runs all three lookups against the current main sprite; called from UpdateSpriteEffects
        /// after its name check.
        /// </summary>
        private void SwitchSprites()
        {
            SwitchShadows();
            SwitchSelfShadows();
            SwitchLighs();
        }

        private bool _hasRotation;
        private RotatingObject _rotating;
        private bool isInitialized;
    }
}
