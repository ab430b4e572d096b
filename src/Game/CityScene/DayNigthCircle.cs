/*
 * Drives a day and night cycle on the scene's sprites. Awake scans the active GameObjects once,
 * sorts the sprites of IsometricTile and IsometricObject into object, shadow and two light groups,
 * and gives each group its own copy of a material. Update then moves a phase t from 0 to 1 and
 * back and writes colors and alpha into those copies. A single SetColor or SetFloat therefore
 * changes every renderer in a group.
 */
using System.Collections.Generic;
using CookingQueen.Scripts.Game.CityScene.IsometricView;
using UnityEngine;

namespace Game.CityScene
{

public class DayNigthCircle : MonoBehaviour
{
    /// <summary>
    /// Seconds for t to go from 0 to 1; a full cycle there and back takes twice as long.
    /// </summary>
    [SerializeField] private float _duration = 10f;
    [SerializeField] private Material _objectMaterial;
    [SerializeField] private Material _shadowMaterial;
    
    private List<SpriteRenderer> _objsRenderers;
    private List<SpriteRenderer> _shadowRenderers;
    
    private Material _objectMaterialInstance;
    private Material _shadowMaterialInstance;

    /// <summary>
    /// _lightEnableTime and _randomGlows are thresholds on t. Instant lights stay off below the
    /// first, follow t between the two, and flicker above the second.
    /// </summary>
    [SerializeField] private float _randomGlows = 0.9f;
    [SerializeField] private float _lightEnableTime = 0.75f;
    [SerializeField] private float _redColorFactor = 0.2f;
    [SerializeField] private Material _lightMaterial;
    private List<SpriteRenderer> _instantLightsRenderers;
    private List<SpriteRenderer> _slowLightsRenderers;
    
    private Material _instantLightMaterialInstance;
    private Material _slowLightMaterialInstance;
    
    [SerializeField] private Gradient _mainColorForNigth;
    [SerializeField] private Gradient _darkPartsColorForNigth;

    private void Awake()
    {
        // Working on copies leaves the material assets unchanged. The two light groups copy the
        // same asset but get separate instances so each can carry its own alpha.
        _objectMaterialInstance = Instantiate(_objectMaterial);
        _shadowMaterialInstance = Instantiate(_shadowMaterial);
        _instantLightMaterialInstance = Instantiate(_lightMaterial);
        _slowLightMaterialInstance = Instantiate(_lightMaterial);

        _objsRenderers = new List<SpriteRenderer>(100);
        _shadowRenderers = new List<SpriteRenderer>(200);
        _instantLightsRenderers = new List<SpriteRenderer>(50);
        _slowLightsRenderers = new List<SpriteRenderer>(50);

        
        // FindObjectsOfType returns only active objects, so sprites that are activated or spawned
        // after Awake keep their own materials and do not follow the cycle.
        var objectsInScene = FindObjectsOfType<GameObject>();
        
        foreach (var obj in objectsInScene)
        {  
            if(obj.GetComponent<IsometricTile>() != null)
                _objsRenderers.Add(obj.GetComponent<SpriteRenderer>());
           
            if (obj.GetComponent<IsometricObject>() != null)
            {
                _objsRenderers.Add(obj.GetComponent<SpriteRenderer>());

                for (int i = 0; i < obj.transform.childCount; i++)
                {
                    var child = obj.transform.GetChild(i);
                    
                    // The child's name suffix picks its group: _add_in for instant lights, _add_sl
                    // for slow lights, and _ssh or _sh for shadows.
                    if (child.name.EndsWith("_add_in"))
                        _instantLightsRenderers.Add(child.GetComponent<SpriteRenderer>());
                    
                    if (child.name.EndsWith("_add_sl"))
                        _slowLightsRenderers.Add(child.GetComponent<SpriteRenderer>());
                    
                    else if (child.name.EndsWith("_ssh"))
                        _shadowRenderers.Add(child.GetComponent<SpriteRenderer>());
                    
                    else if (child.name.EndsWith("_sh"))
                        _shadowRenderers.Add(child.GetComponent<SpriteRenderer>());
                }    
            }
        }

        foreach (var obj in _objsRenderers)
            obj.material = _objectMaterialInstance;
        
        foreach (var shadow in _shadowRenderers)
            shadow.material = _shadowMaterialInstance;
        
        foreach (var instantLight in _instantLightsRenderers)
            instantLight.material = _instantLightMaterialInstance;
        
        foreach (var slowLight in _slowLightsRenderers)
            slowLight.material = _slowLightMaterialInstance;

        Debug.Log($"Stats: Objects {_objsRenderers.Count} Shadows {_shadowRenderers.Count} Lights {_instantLightsRenderers.Count + _slowLightsRenderers.Count}");
    }

    void Update()
    {
        // PingPong makes t rise to 1 over _duration and then fall back; with 10 seconds, both time
        // 5 and time 15 give t = 0.5.
        float t = Mathf.PingPong(Time.time, _duration) / _duration;

        _objectMaterialInstance.SetColor("_NightColor", _mainColorForNigth.Evaluate(t));
        _objectMaterialInstance.SetColor("_NightColor2", _darkPartsColorForNigth.Evaluate(t));
        // The red channel scale grows with t and reaches 1 + _redColorFactor at t = 1, which is
        // 1.2 with the default factor.
        _objectMaterialInstance.SetFloat("_RChannelScale", 1 + t * _redColorFactor);

        float invertT = 1 - t;
        
        // Shadows fade out as t rises, while slow lights fade in at the same rate.
        _shadowMaterialInstance.SetFloat("_Alpha", invertT);
        
        _slowLightMaterialInstance.SetFloat("_Alpha", t);
        
        if (t >= _lightEnableTime)
        {
            // Above _randomGlows, each frame moves alpha a fraction t of the way toward a random
            // value between _randomGlows and t. At t = 0.95 it goes 95% of the way toward a value
            // between 0.9 and 0.95, which makes the light flicker.
            if (t > _randomGlows)
                _instantLightMaterialInstance.SetFloat("_Alpha",
                    Mathf.Lerp(_instantLightMaterialInstance.GetFloat("_Alpha"), Random.Range(_randomGlows, t), t));

            else
                _instantLightMaterialInstance.SetFloat("_Alpha", t);
        }
        
        else
        {
            // Below _lightEnableTime (0.75 by default) the instant lights are fully transparent.
            _instantLightMaterialInstance.SetFloat("_Alpha", 0);
        }

    }
}
}
