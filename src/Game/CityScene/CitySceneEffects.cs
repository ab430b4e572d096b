/*
 * Asset that holds three particle prefab sets and a list of scaffolding prefabs for the city
 * scene, and exposes the particle arrays read-only.
 */
using DG.Tweening;
using Game.Kitchen.Products;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Game.CityScene
{
    [CreateAssetMenu(fileName = "CitySceneEffects", menuName = "Cooking Queen/CitySceneObjects/Effects")]
    public class CitySceneEffects : ScriptableProduct
    {
        public ParticleSystem[] FalldownParticles => _falldownParticles;
        public ParticleSystem[] BuildingParticles => _buildingParticles;
        public ParticleSystem[] DefaultPartciles => _defaultParticles;

        [SerializeField] ParticleSystem[] _defaultParticles;
        [SerializeField] ParticleSystem[] _falldownParticles;
        [SerializeField] ParticleSystem[] _buildingParticles;

        [SerializeField] List<GameObject> _scaffoldings;

        /// <summary>
        /// Finds a scaffolding by name suffix, so a size of 2 by 3 matches a prefab named like
        /// "Tent_2x3". The first match wins, and it returns null when nothing matches or the list
        /// is unset.
        /// </summary>
        public GameObject GetScaffolding(int xSize, int ySize)
        {
            if (_scaffoldings == null) { return null; }
            return _scaffoldings.Find(scaffolding => scaffolding.name.EndsWith($"_{xSize}x{ySize}"));
        }

    }
}
