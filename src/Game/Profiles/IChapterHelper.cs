/*
 * Chapter bookkeeping: current chapter id, per-chapter progress and reward index, and
 * reward-received flags by index.
 */
using Game.Rewards;

namespace Game.Profiles
{
    public interface IChapterHelper
    {
        int GetChapterProgress(string chapterId);
        string CurrentChapterID { get; }
        int GetChapterRewardIndex(string idChapter);
        bool RewardIsReceived(string chapterId, int rewardIndx);
        void SetReward(string chapterId, int rewardIndx);
    }
}
