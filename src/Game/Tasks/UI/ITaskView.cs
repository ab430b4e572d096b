/*
 * Task view bound to an ITask, showing star price and currency reward.
 */
using Game.Profiles;

namespace Game.Tasks.UI 
{
	public interface ITaskView : GameKit.IDatable<ITask>
	{
		void SetStarPrice (string priceString);
		void ShowCurrencyReward (Currency rewardSprite, string rewardAmountString);
		void ClearReward ();
	}
}
