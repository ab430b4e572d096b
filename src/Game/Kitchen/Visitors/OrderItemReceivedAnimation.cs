/*
 * Plays a squash-and-stretch on this object when an order item is delivered and shows the
 * combo-level sprite while it plays. The scale goes to 0.8x, then 1.2x, then back to the base over
 * 0.625 s. It then hides both renderers and calls the callback that was passed to Run.
 */
using DG.Tweening;
using UnityEngine;

namespace Game.Kitchen.Visitors
{
	public class OrderItemReceivedAnimation : MonoBehaviour
	{
		public delegate void OnAnimationCompletedDelegate();

		/// <summary>
		/// Only the latest callback is kept, so a second Run before the first finishes replaces the
		/// earlier callback.
		/// </summary>
		private OnAnimationCompletedDelegate OnCompleted;
		private float initialScale;
		private SpriteRenderer spriteRenderer;

		[SerializeField]
		private SpriteRenderer comboRenderer;

		private void Awake()
		{
			// Only x is read, and DOScale(float) later applies that value to all three axes.
			initialScale = transform.localScale.x;
			spriteRenderer = gameObject.GetComponent<SpriteRenderer>();
			comboRenderer.sprite = null;
			spriteRenderer.enabled = false;
		}

		public void Run(Sprite comboLevelSprite, OnAnimationCompletedDelegate onAnimationCompleted)
		{
			OnCompleted = onAnimationCompleted;
			
			PrepareRenders(comboLevelSprite);
			
			StartTweenAnimation();
		}

		private void PrepareRenders(Sprite comboLevelSprite)
		{
			spriteRenderer.enabled = true;
			comboRenderer.sprite = comboLevelSprite;
		}

		private void StartTweenAnimation()
		{
			Sequence seq = DOTween.Sequence();

			seq.Append(transform.DOScale(initialScale * 0.8f, 0.25f));
			seq.Append(transform.DOScale(initialScale * 1.2f, 0.25f));
			seq.Append(transform.DOScale(initialScale, 0.125f));

			seq.onComplete += OnAnimationCompleted;
		}

		private void OnAnimationCompleted()
		{
			spriteRenderer.enabled = false;
			comboRenderer.sprite = null;

			if (OnCompleted != null)
			{
				OnCompleted.Invoke();
			}
		}
	}
}
