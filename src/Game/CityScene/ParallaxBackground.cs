/*
 * Keeps the child ParallaxLayer sprites in step with a ParallaxCamera. Each camera move shifts
 * every tracked layer. After each move or zoom, duplicates are spawned at edges that come into
 * view, and layers that have left the view are dropped.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Game.CityScene
{
	public class ParallaxBackground : MonoBehaviour
	{
		[SerializeField] private ParallaxCamera _parallaxCamera;

		List<ParallaxLayer> _parallaxLayers = new List<ParallaxLayer>();
		
		void Start()
		{
			_parallaxCamera.OnCameraTranslate += Move;
			_parallaxCamera.OnCameraZoom += UpdateLayers;
			SetLayers();
		}

		void SetLayers()
		{
			_parallaxLayers.Clear();
			for (int i = 0; i < transform.childCount; i++)
			{
				ParallaxLayer layer = transform.GetChild(i).GetComponent<ParallaxLayer>();

				if (layer != null)
				{
					layer.name = "Layer-" + i;
					_parallaxLayers.Add(layer);
				}
			}
		}

		void Move(float deltaX, float deltaY)
		{
			// Every tracked layer is shifted, including duplicates that were added in earlier
			// updates.
			for (int i = _parallaxLayers.Count - 1; i >= 0; i--)
			{
				_parallaxLayers[i].Move(deltaX, deltaY);
			}
			UpdateLayers();
		}

		void UpdateLayers()
		{
			List<ParallaxLayer> addingLayers = new List<ParallaxLayer>();

			// The loop walks backward so that RemoveAt does not skip entries. New duplicates are
			// collected and appended afterward, so this pass neither checks them nor clones them
			// again.
			for (int i = _parallaxLayers.Count - 1; i >= 0; i--)
			{
				ParallaxLayer newLayer = _parallaxLayers[i].TrySpawnDuplicate(_parallaxCamera.cameraComponent);
				if (newLayer != null)
				{
					addingLayers.Add(newLayer);
				}

				if (!_parallaxLayers[i].IsVisible(_parallaxCamera.cameraComponent))
				{
					_parallaxLayers.RemoveAt(i);
				}
			}

			if (addingLayers.Count > 0)
			{
				_parallaxLayers.AddRange(addingLayers);
			}
		}

	}
}
