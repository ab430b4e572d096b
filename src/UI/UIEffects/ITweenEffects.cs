/*
 * Contract for UI tween effects: star, coin, heart, reward and card flight animations, chapter
 * reward playback, and moving content off and on screen. Eight of its ten methods take a callback,
 * a DOTween TweenCallback in all of them except PlayCoinsEarnAnimation, which takes a
 * System.Action.
 */
using System;
using DG.Tweening;
using UnityEngine;
namespace UI.UIEffects
{
	public interface ITweenEffects
	{
		void PlayStarEarnAnimationAfterLevel(TweenCallback onEndAnimation);

		/// <summary>
		/// Here delay is a float, while PlayCoinsEarnAnimation takes delay as a bool.
		/// </summary>
		void CreateSpendTweenStar(Vector3 endposStar, float delay, TweenCallback onEndAnimation);

		void PlayCoinsEarnAnimation (int lastResultEarnedCoins, bool delay, Action callback);
		void RestoreHeartTween(Vector3 startPositionPosition, TweenCallback action);

		/// <summary>
		/// The type argument picks a FlyingTweenFabric.RewardType, and duration is a float.
		/// </summary>
		void FlyReward(RectTransform rewardRewardIconTransform, FlyingTweenFabric.RewardType type, float duration, TweenCallback onEndTweeen);

		void FlyCardToQuestBtn(RectTransform myTransform, float flyDuration, TweenCallback onEndTweeen);
		/// <summary>
		/// Takes a parent Transform, the target RectTransform and explicit start and end positions.
		/// </summary>
		void PlayChapterRewardAnimation (TweenCallback onkill, Transform parent, RectTransform objTransform, Vector3 startPos, Vector3 endPos);

		/// <summary>
		/// ToOffScreen and FromOffScreen take no arguments and no callback.
		/// </summary>
		void ToOffScreen();
		void FromOffScreen();
		void PlayStarСonsumptionAnimation(TweenCallback action,  Vector3 starIconPosition);
	}
}
