/*
 * Holds four serialized UI dropdowns, for objects, rests, effects and groups, and has no behaviour
 * of its own.
 */
using Core.Data;
using DG.Tweening;
using Game;
using UnityEngine;
using UnityEngine.UI;

namespace Game.CityScene.Customization
{
    public class TestCustomization : MonoBehaviour
    {
        [SerializeField]
        private Dropdown    _objects;
        [SerializeField]
        private Dropdown    _rests;
        [SerializeField]
        private Dropdown    _effects;
        [SerializeField]
        private Dropdown    _groups;
    }
}
