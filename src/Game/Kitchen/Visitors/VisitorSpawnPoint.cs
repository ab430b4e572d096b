/*
 * A place where one visitor stands, exposing its position and a free flag that spawn selectors
 * read. It forwards calls to its children: the order bubble, the vertical timer bar, the like icon
 * and the money animation. It also shows an angry effect near timeout. Awake finds the children
 * and the sound controller and marks the point free. Start finds the ComboCounter and hides the
 * bubble. Init sets up the bubble's look and product clones for each visitor.
 */
using System;
using Core;
using Core.Logs;
using Game.Audio;
using Game.Kitchen.Orders;
using Game.Kitchen.Visitors.Spawning;
using Game.Levels;
using Game.Timing.UI;
using UnityEngine;
using Spine.Unity;

namespace Game.Kitchen.Visitors
{
	public class VisitorSpawnPoint : MonoBehaviour, ISpawnPoint
	{
		/// <summary>
		/// The angry effect is shown once four seconds or less remain.
		/// </summary>
		private const float TIME_TO_END_WHEN_SHOW_ANGRY_ANIMATION = 4f;
		[Tooltip ("Used to show a time bar when a connected visitor is in a happy mood.")]
		[SerializeField]
		private Sprite happyMoodSprite;
		[Tooltip ("Used to show a time bar when a connected visitor is in a warried mood.")]
		[SerializeField]
		private Sprite warriedMoodSprite;
		[Tooltip ("Used to show a time bar when a connected visitor is in an angry mood.")]
		[SerializeField]
		private Sprite angryMoodSprite;

		public Vector3 position
		{
			get { return transform.position; }
		}
		
		public ComboCounter comboCounter { get; private set; }

		private IMoneyAnimation moneyAnimation;
		private VisitorOrderRenderer orderRenderer;
		private VerticalTimeBar timerBar;
		private RectTransform bubbleTransform;
		private ISoundPlayer controller;

		[SerializeField] private SkeletonAnimation angryBlowAnimation;

		public void Awake()
		{
			orderRenderer = GetComponentInChildren<VisitorOrderRenderer>();
			timerBar = GetComponentInChildren<VerticalTimeBar>();
			bubbleTransform = orderRenderer.GetComponent<RectTransform>();

			controller = Singleton<KitchenSoundController>.main;
			// Passing true finds the money animation even if its object starts inactive.
			moneyAnimation = GetComponentInChildren<IMoneyAnimation>(true);

			// The point is marked free in Awake, so selectors can use it before any visitor
			// arrives.
			free = true;
		}

		private void Start()
		{
			angryBlowAnimation.gameObject.SetActive(false);
			
			comboCounter = FindObjectOfType<ComboCounter>();
			HideOrderBubble();
		}
		
		public bool free { get; set; }

		public void Init(Sprite bubbleSprite, bool bubbleLeft, Vector3 bubbleOffset, OrderItemAnimationSettings[] productAnimations)
		{
			orderRenderer.SetBackground(bubbleSprite);
			orderRenderer.SetProductAnimations(productAnimations);
			orderRenderer.transform.localPosition = bubbleOffset;
			// When present, bubbleTransform is the bubble's own transform, so this line sets the
			// final position. It mirrors x for a left bubble and drops z: an offset of (1.5, 2,
			// 0.3) with bubbleLeft gives (-1.5, 2, 0).
			bubbleTransform.localPosition = new Vector3(bubbleLeft ? -bubbleOffset.x : bubbleOffset.x, bubbleOffset.y);
		}

		public void FillTimer(float timeLeftToEnd, float percentLeftToEnd)
		{
			timerBar.Fill(percentLeftToEnd);
			// Recomputed on every call, so the effect also turns off again if the time left rises
			// above the threshold.
			angryBlowAnimation.gameObject.SetActive(timeLeftToEnd <= TIME_TO_END_WHEN_SHOW_ANGRY_ANIMATION);
		}

		public string NamePoint
		{
			get { return name; }
		}

		public void ShowOrderBubble(Visitor visitor)
		{
			controller.PlayOneShot(SoundPlayKeys.BUBLE_SOUND, PlaySoundMode.CanBePaused);
			orderRenderer.Show();
			// Logs the time since level load, the point name and the number of active item slots.
			CraftLog.LogToFile("ORDERS", Time.timeSinceLevelLoad + "\tShowOrdersUI \t" + name +" (orders: "+orderRenderer.GetOrders()+")");
		}

		public void HideOrderBubble()
		{
			CraftLog.LogToFile("ORDERS", Time.timeSinceLevelLoad + "\tHideOrdersUI \t" + name);
			if (orderRenderer != null)
			{
				orderRenderer.Hide();
			}
		}

		public void AnimateBubble()
		{
			orderRenderer.Animate();
		}

		public void ShowOrder(Order order)
		{
			// Sizing comes first so that unused slots are hidden; an order with more items than
			// there are slots throws.
			orderRenderer.SetOrderSize(order.totalItems);

			for (int i = 0; i < order.totalItems; i++)
			{
				var item = order.GetItemAt(i);
				orderRenderer.UpdateView(i, item);
			}
		}

		public void HideOrderItem(int itemIndex, int comboLevel, Action OnItemHidden)
		{
			// Logs the item as a 1-based position out of the slots that are currently active.
			CraftLog.LogToFile("ORDERS",Time.timeSinceLevelLoad+"\tCompleteOrder\t" + name + " : " + (itemIndex + 1) + "/" + orderRenderer.GetOrders());
			orderRenderer.HideItem(itemIndex, comboLevel, OnItemHidden);
		}

		public void FadeOrderItem(int itemIndex)
		{
			orderRenderer.FadeItem(itemIndex);
		}

		public void SetVisitorMood(VisitorMood mood)
		{
			// Any mood other than Warried or Angry falls back to the happy sprite.
			Sprite sprite = happyMoodSprite;

			if (mood == VisitorMood.Warried)
			{
				sprite = warriedMoodSprite;
			}
			else if (mood == VisitorMood.Angry)
			{
				sprite = angryMoodSprite;
			}

			timerBar.Colorize(sprite);
		}

		public Vector3 GetPositionOfItem(int itemIndex)
		{
			return orderRenderer.GetPositionOfItem(itemIndex);
		}

		public void MakeLikeIconVisible(bool visible)
		{
			orderRenderer.likeAnimation.gameObject.SetActive(visible);
		}

		public void ShowLikeAnimation(Action callback)
		{
			orderRenderer.likeAnimation.Run(callback);
		}

		public int ProductTaken()
		{
			return comboCounter.ProductTaken();
		}

		public void ShowMoney(int money)
		{
			moneyAnimation.PlayAnimation(money);
		}

		public void HideMoney()
		{
			// This reuses the tap handler, so it does nothing unless the money is currently shown
			// and tappable.
			moneyAnimation.HandleDown();
		}
	}
}
