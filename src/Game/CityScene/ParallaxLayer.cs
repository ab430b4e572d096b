/*
 * One tile of a horizontally repeating parallax sprite. Move shifts it by a fraction of the
 * camera's movement. TrySpawnDuplicate clones it beside itself when one of its edges comes into
 * view. IsVisible destroys it once it is fully off screen and unlinks it from its neighbor. The
 * left and right links hold at most one neighbor per side.
 */
using UnityEngine;

namespace Game.CityScene
{
	[RequireComponent(typeof(SpriteRenderer))]
	public class ParallaxLayer : MonoBehaviour
	{
		[SerializeField] private float _horizontalParallaxFactor;
		[SerializeField] private float _verticalParallaxFactor;
		
		private SpriteRenderer spriteRenderer;
		private ParallaxLayer rightDuplicate;
		private ParallaxLayer leftDuplicate;

		void Start()
		{
			spriteRenderer = GetComponent<SpriteRenderer>();	
		}

		public void Move(float deltaX, float deltaY)
		{
			Vector3 newPosition; 
			newPosition = transform.localPosition;
			// The deltas are old minus new camera position, so a camera move of +1 adds the factor
			// to x. With a factor of 1 and a parent that stays still, the layer stays fixed on
			// screen; with 0 it stays where it is.
			newPosition.x -= deltaX * _horizontalParallaxFactor;
			newPosition.y -= deltaY * _verticalParallaxFactor;
			transform.localPosition = newPosition;
		}

		public void SetRightDuplicate(ParallaxLayer rightDuplicate)
		{
			this.rightDuplicate = rightDuplicate;
		}

		public void SetLeftDuplicate(ParallaxLayer leftDuplicate)
		{
			this.leftDuplicate = leftDuplicate;
		}

		public ParallaxLayer TrySpawnDuplicate(Camera camera)
		{
			// Zero-size bounds spawn nothing. A right edge inside the view (viewport x below 1)
			// spawns a right copy. Otherwise a left edge inside the view spawns a left copy, so a
			// call never spawns more than one copy.
			if (spriteRenderer.bounds.extents.x > 0 && spriteRenderer.bounds.extents.y > 0)
			{
				if (camera.WorldToViewportPoint(spriteRenderer.bounds.max).x < 1 && rightDuplicate == null)
				{
					return SpawnRightDuplicate();
				}
				else if (camera.WorldToViewportPoint(spriteRenderer.bounds.min).x > 0 && leftDuplicate == null)
				{
					return SpawnLeftDuplicate();
				}
			}
			return null;
		}

		private ParallaxLayer SpawnRightDuplicate()
		{
			Vector3 rightDuplicatePosition = transform.position;
			rightDuplicatePosition.x += spriteRenderer.bounds.size.x;
			// The copy sits one sprite width to the right under the same parent and is linked in
			// both directions, so neither tile spawns on that side again.
			ParallaxLayer duplicate = Instantiate(this, rightDuplicatePosition, transform.rotation, transform.parent);
			SetRightDuplicate(duplicate);
			duplicate.SetRightDuplicate(null);
			duplicate.SetLeftDuplicate(this);
			return duplicate;
		}

		private ParallaxLayer SpawnLeftDuplicate()
		{
			Vector3 leftDuplicatePosition = transform.position;
			leftDuplicatePosition.x -= spriteRenderer.bounds.size.x;
			// Mirrors the right case: the copy goes one sprite width to the left, and the two
			// tiles are linked to each other.
			ParallaxLayer duplicate = Instantiate(this, leftDuplicatePosition, transform.rotation, transform.parent);
			SetLeftDuplicate(duplicate);
			duplicate.SetRightDuplicate(this);
			duplicate.SetLeftDuplicate(null);
			return duplicate;
		}

		public bool IsVisible(Camera camera)
		{
			// A right edge at viewport x below 0 means the tile is fully off to the left, and a
			// left edge above 1 means it is fully off to the right. The neighbor's link is cleared
			// so the neighbor can spawn a new copy later.
			if (camera.WorldToViewportPoint(spriteRenderer.bounds.max).x < 0)
			{
				if (rightDuplicate != null)
				{
					rightDuplicate.SetLeftDuplicate(null);
				}
				Destroy(gameObject);
				return false;
			}
			else if (camera.WorldToViewportPoint(spriteRenderer.bounds.min).x > 1)
			{
				if (leftDuplicate != null)
				{
					leftDuplicate.SetRightDuplicate(null);
				}
				Destroy(gameObject);
				return false;
			}
			return true;
		}
	}
}
