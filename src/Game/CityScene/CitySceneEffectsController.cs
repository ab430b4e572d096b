/*
 * Singleton that plays city scene effects from the CitySceneEffects asset passed to SetEffects,
 * which must run before any Play method because they all read _effects. Particle prefabs are
 * instantiated at a position and played, then a coroutine destroys each one when its main duration
 * has passed. The building effect also puts a size-matched scaffolding under the building's
 * renderer and fades it in. DisableBuildingEffect later finds that child by the name
 * "Scaffolding", applies the final sprite, fades the scaffolding out and destroys it.
 */
using Core;
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Game.CityScene
{
    public class CitySceneEffectsController : Singleton<CitySceneEffectsController>
    {
        /// <summary>
        /// Used as the length of both the fade-in and the fade-out, and as the wait before the
        /// scaffolding is destroyed.
        /// </summary>
        [SerializeField] float _buildingFadeTime = 0.5f;
        CitySceneEffects _effects;
        public void SetEffects(CitySceneEffects citySceneEffects)
        {
            _effects = citySceneEffects;

            // Changes the shader on each prefab's shared materials to the mobile alpha blended
            // particle shader. Shared materials are assets, so every user of those materials sees
            // the change. Slots that are null or have no shader are skipped.
            for (int i = 0; i < _effects.DefaultPartciles.Length; i++)
            {
                var psr = _effects.DefaultPartciles[i].GetComponent<ParticleSystemRenderer>();
                for (int j = 0; j < psr.sharedMaterials.Length; j++)
                {
                    if (psr.sharedMaterials[j] != null && psr.sharedMaterials[j].shader != null)
                    {
                        psr.sharedMaterials[j].shader = Shader.Find("Mobile/Particles/Alpha Blended");
                    }
                }
            }
            // Applies the same shader change to the building and falldown prefabs.
            for (int i = 0; i < _effects.BuildingParticles.Length; i++)
            {
                var psr = _effects.BuildingParticles[i].GetComponent<ParticleSystemRenderer>();
                for (int j = 0; j < psr.sharedMaterials.Length; j++)
                {
                    if (psr.sharedMaterials[j] != null && psr.sharedMaterials[j].shader != null)
                    {
                        psr.sharedMaterials[j].shader = Shader.Find("Mobile/Particles/Alpha Blended");
                    }
                }
            }
            for (int i = 0; i < _effects.FalldownParticles.Length; i++)
            {
                var psr = _effects.FalldownParticles[i].GetComponent<ParticleSystemRenderer>();
                for (int j = 0; j < psr.sharedMaterials.Length; j++)
                {
                    if (psr.sharedMaterials[j] != null && psr.sharedMaterials[j].shader != null)
                    {
                        psr.sharedMaterials[j].shader = Shader.Find("Mobile/Particles/Alpha Blended");
                    }
                }
            }
        }

        public void PlayDefaultEffect(Vector3 position)
        {

            // A null array only skips the effect, but _effects itself is read without a check, so
            // SetEffects has to come first.
            if (_effects.DefaultPartciles == null)
            {
                return;
            }
            for (int i = 0; i < _effects.DefaultPartciles.Length; i++)
            {
                var obj = Instantiate(_effects.DefaultPartciles[i], position, Quaternion.identity);
                obj.Play();
                // Each instance is destroyed after its main module duration; a 2 second system is
                // removed 2 seconds after it starts, whether or not it loops.
                StartCoroutine(DestroyAfter(obj.gameObject, obj.main.duration));
            }

        }
        public void PlayFalldownEffect(Vector3 position)
        {
            if (_effects.FalldownParticles == null)
            {
                return;
            }
            for (int p = 0; p < _effects.FalldownParticles.Length; p++)
            {
                // Goes through PlayPSAfter with zero delay, so each instance is spawned when the
                // coroutine resumes and not inside this call.
                StartCoroutine(PlayPSAfter(_effects.FalldownParticles[p], position, 0f));
            }
        }
        public void PlayBuildingEffect(Vector3 position,SpriteRenderer objRenderer,Sprite spriteForState)
        {

            if (_effects.BuildingParticles == null)
            {
                return;
            }
            for (int i = 0; i < _effects.BuildingParticles.Length; i++)
            {
                var obj = Instantiate(_effects.BuildingParticles[i], position, Quaternion.identity);
                obj.Play();
                StartCoroutine(DestroyAfter(obj.gameObject, obj.main.duration));
            }
            // The scaffolding size is the renderer's world bounds rounded down, so bounds of 2.9
            // by 3.1 look for a prefab ending in "_2x3".
            var xSize = Mathf.FloorToInt(objRenderer.bounds.size.x);
            var ySize = Mathf.FloorToInt(objRenderer.bounds.size.y);
            var scaffolding = _effects.GetScaffolding(xSize, ySize);
            if (scaffolding == null)
            {
                // With no matching scaffolding, the sprite for the state is applied at once and
                // nothing is spawned.
                Debug.LogError($"Type Building but not set scaffolding by size: {xSize}x{ySize}");
                objRenderer.sprite = spriteForState;
                return;
            }
            GameObject sinstance = Instantiate(scaffolding, position, Quaternion.identity);
            // DisableBuildingEffect looks the scaffolding up by this exact name, so changing it
            // stops the later removal.
            sinstance.name = "Scaffolding";
            // SetParent keeps the world position from Instantiate, and the scaffolding then moves
            // with the building.
            sinstance.transform.SetParent(objRenderer.gameObject.transform);
            SpriteRenderer[] scRenderers = sinstance.GetComponentsInChildren<SpriteRenderer>();
            for (int i = 0; i < scRenderers.Length; i++)
            {
                // Sprites named with "Forward" draw one order above the building and those with
                // "Back" one order below, so the scaffolding wraps around it. Other sprites keep
                // their prefab order.
                if (scRenderers[i].sprite.name.Contains("Forward"))
                {
                    scRenderers[i].sortingOrder = objRenderer.sortingOrder + 1;
                }
                if (scRenderers[i].sprite.name.Contains("Back"))
                {
                    scRenderers[i].sortingOrder = objRenderer.sortingOrder - 1;
                }
                FixMaterials(scRenderers[i]);
                // Alpha starts at zero so that the DOTween fade goes from invisible to opaque over
                // _buildingFadeTime.
                scRenderers[i].color = new Color(scRenderers[i].color.r, scRenderers[i].color.g, scRenderers[i].color.b, 0);
                scRenderers[i].DOFade(1f, _buildingFadeTime);
            }
        }
        
        public void DisableBuildingEffect(SpriteRenderer objRenderer,Sprite spriteForState)
        {
            // Expects a child named "Scaffolding"; with none, the final sprite is set at once.
            var scaffoldingTransform = objRenderer.transform.Find("Scaffolding");
            if (scaffoldingTransform == null)
            {
                objRenderer.sprite = spriteForState;
                return;
            }
            StartCoroutine(DestroyBuildingEffect(scaffoldingTransform.gameObject, objRenderer,spriteForState));
        }

        private IEnumerator DestroyBuildingEffect(GameObject scaffolding, SpriteRenderer objRenderer, Sprite spriteForState)
        {
            var scRenderers = scaffolding.GetComponentsInChildren<SpriteRenderer>();
            // The final sprite is set before the fade so it shows through while the scaffolding
            // disappears.
            objRenderer.sprite = spriteForState;
            for (int i = 0; i < scRenderers.Length; i++)
            {
                scRenderers[i].DOFade(0, _buildingFadeTime);
            }
            // Waits the length of the fade, so the scaffolding is destroyed about when its tweens
            // reach zero alpha.
            yield return new WaitForSeconds(_buildingFadeTime);
            Destroy(scaffolding);
        }

        private void FixMaterials(Renderer ps)
        {
            // Renderer.materials hands out copies for this renderer, so changing them to
            // Sprites/Default affects only this scaffolding instance and not the prefab.
            for (int i = 0; i < ps.materials.Length; i++)
            {
                ps.materials[i].shader = Shader.Find("Sprites/Default");
            }
        }

        IEnumerator PlayPSAfter(ParticleSystem ps, Vector3 position, float t)
        {
            yield return new WaitForSeconds(t);
            var obj = Instantiate(ps, position, Quaternion.identity);
            obj.Play();
            StartCoroutine(DestroyAfter(obj.gameObject, obj.main.duration));
        }
        IEnumerator DestroyAfter(GameObject go, float t)
        {
            yield return new WaitForSeconds(t);
            Destroy(go);
        }

    }
}
