/*
 * Drives the order bubble above a visitor, which holds one OrderRenderer slot per order item.
 * SetOrderSize activates the first N slots, and UpdateView fills a slot with an item. HideItem
 * maps combo levels 3 to 5 to a badge sprite, runs the slot's completion animation, and afterwards
 * deactivates the slot and calls back. Show and Animate play punch or pulse tweens that share
 * bubbleAnimator; a tween that is still running is completed first, so each new tween starts from
 * the default scale.
 */
using System;
using Game.Kitchen.Orders;
using UnityEngine;
using DG.Tweening;

namespace Game.Kitchen.Visitors
{
	
	public class VisitorOrderRenderer : MonoBehaviour
	{
		/// <summary>
		/// FadeItem passes this duration to the slot, which shrinks the item to zero over 0.2 s.
		/// </summary>
		[Tooltip("TIme in seconds of animation flying ordered product to the visitor.")]
		public const float ORDER_ANIMATION_TIME = 0.2f;

		[Tooltip("Used to show the order item sprites.")]
		public OrderRenderer[] orderItemRenderers;

		[SerializeField]
		private Sprite compoSprite3;

		[SerializeField]
		private Sprite compoSprite4;

		[SerializeField]
		private Sprite compoSprite5;

		public LikeIconAnimation likeAnimation;

		[SerializeField]
		private SpriteRenderer spriteRenderer;

		private Sequence bubbleAnimator;
		private float defaultScale;

		private void Awake()
		{
			// Replaces any inspector-assigned renderer with the SpriteRenderer on this object.
			spriteRenderer = GetComponent<SpriteRenderer>();
			// The x scale is the base for both bubble tweens.
			defaultScale = transform.localScale.x;
		}

		public float width
		{
			// Sprite bounds are in the sprite's local units, so the transform's scale does not
			// affect width or height.
			get { return spriteRenderer.sprite.bounds.size.x; }
		}

		public float height
		{
			get { return spriteRenderer.sprite.bounds.size.y; }
		}

		public void SetBackground(Sprite sprite)
		{
			spriteRenderer.sprite = sprite;
		}

		public void SetProductAnimations(OrderItemAnimationSettings[] animations)
		{
			foreach (OrderRenderer orderRenderer in orderItemRenderers)
			{
				orderRenderer.SetProductAnimations(animations);
			}
		}

		public void Show()
		{
			gameObject.SetActive(true);
			AnimateAppearing();
		}

		public void Hide()
		{
			gameObject.SetActive(false);
		}

		/// <summary>
		/// An orderSize larger than the slot array throws IndexOutOfRangeException in the first
		/// loop.
		/// </summary>
		public void SetOrderSize(int orderSize)
		{
			for (int i = 0; i < orderSize; i++)
			{
				orderItemRenderers[i].gameObject.SetActive(true);
			}

			for (int i = orderSize; i < orderItemRenderers.Length; i++)
			{
				orderItemRenderers[i].gameObject.SetActive(false);
			}
		}

		public void UpdateView(int itemNumber, IOrderItem orderData)
		{
			orderItemRenderers[itemNumber].ShowOrder(orderData);
		}

		public void HideItem(int itemNumber, int combolevel, Action OnItemHidden)
		{
			Sprite comboSprite = null;

			// Any other combo level, such as 0 to 2 or 6, passes a null sprite, so no combo badge
			// is shown.
			switch (combolevel)
			{
				case 3:
					comboSprite = compoSprite3;
					break;
				case 4:
					comboSprite = compoSprite4;
					break;
				case 5:
					comboSprite = compoSprite5;
					break;
			}

			// The lambda captures itemNumber, so the slot is deactivated only after its 0.625 s
			// received animation finishes.
			orderItemRenderers[itemNumber].Complete(comboSprite, delegate { RemoveItemRenderer(itemNumber, OnItemHidden); });
		}

		private void RemoveItemRenderer(int itemNumber, Action OnItemHidden)
		{
			orderItemRenderers[itemNumber].gameObject.SetActive(false);

			if (OnItemHidden != null)
			{
				OnItemHidden.Invoke();
			}
		}

		public void FadeItem(int itemNumber)
		{
			orderItemRenderers[itemNumber].DoFade(ORDER_ANIMATION_TIME);
		}

		private void AnimateAppearing()
		{
			if (bubbleAnimator != null && bubbleAnimator.IsPlaying())
			{
				bubbleAnimator.Complete();
			}

			bubbleAnimator = DOTween.Sequence();
			// The punch is 12% of the base scale. With a base of 1 the punches are 0.12, -0.0912,
			// 0.06 and -0.03, over 0.32 s in total.
			Vector3 punchScale = Vector3.one * defaultScale * 0.12f;

			bubbleAnimator.Append(transform.DOPunchScale(punchScale, 0.12f, 10, 0f));
			bubbleAnimator.Append(transform.DOPunchScale(punchScale * -0.76f, 0.1f, 10, 0f));
			bubbleAnimator.Append(transform.DOPunchScale(punchScale * 0.5f, 0.05f, 10, 0f));
			bubbleAnimator.Append(transform.DOPunchScale(punchScale * -0.25f, 0.05f, 10, 0f));
		}

		public void Animate()
		{
			if (bubbleAnimator != null && bubbleAnimator.IsPlaying())
			{
				bubbleAnimator.Complete();
			}

			bubbleAnimator = DOTween.Sequence();

			// The bubble pulses to 1.1x, 0.9x, 1.1x and back to 1x of the base scale over 0.56 s.
			bubbleAnimator.Append(transform.DOScale(defaultScale * 1.1f, 0.16f));
			bubbleAnimator.Append(transform.DOScale(defaultScale * 0.9f, 0.16f));
			bubbleAnimator.Append(transform.DOScale(defaultScale * 1.1f, 0.16f));
			bubbleAnimator.Append(transform.DOScale(defaultScale, 0.08f));
		}

		public Vector3 GetPositionOfItem(int itemNumber)
		{
			return orderItemRenderers[itemNumber].transform.position;
		}

		public int GetOrders()
		{
			int orders = 0;
			// activeInHierarchy also depends on the bubble itself, so the count is 0 while the
			// bubble is hidden.
			for (int i = 0; i < orderItemRenderers.Length; i++)
			{
				if (orderItemRenderers[i].gameObject.activeInHierarchy)
				{
					orders++;
				}
			}

			return orders;
		}
	}
}
