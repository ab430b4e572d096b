/*
 * Defines three reward video placements with explicit values 0 to 2, and a contract that checks
 * whether a video exists for a placement, plays it with a RewardVideoResult callback, and raises a
 * bool event.
 */
using System;
using UnityEngine;
namespace Scripts.CraftIronSource
{
	public enum VideoRewardPlacements
	{
		AfterWinLevel = 0,
		RestoreAttempt = 1,
		OtherReward = 2
	}
	public interface IAdGameManager
	{
		event Action<bool> onVideoRewardReady;
		bool HasRewardVideo (VideoRewardPlacements ID);
		void PlayRewardVideo (VideoRewardPlacements ID, Action<RewardVideoResult> afterShowRewardVideo);
	}
}
