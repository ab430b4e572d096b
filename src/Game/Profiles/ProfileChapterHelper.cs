/*
 * Tracks chapter progress held in a ChapterProgressData: the current chapter id plus one
 * ChapterProgress entry per chapter with its task count and three reward flags. InitDataManager
 * must be called before GetChapterRewardIndex or TaskDone, which read chapter config from the
 * stored IDataStorage. When no chapter is saved, it sets the current chapter from
 * storage.First<DChapters>() and adds an entry for it if missing. TaskDone counts a task for the
 * current chapter; once the count equals TasksCount, it moves to the next chapter id and adds a
 * fresh entry for it.
 */
using System;
using System.Linq;
using GameKit.Data.Provider;
using Game.Tasks.Data;
using UnityEngine;

namespace Game.Profiles
{
    public class ProfileChapterHelper : IChapterHelper
    {
        private IDataStorage _data;
        public ChapterProgressData progressData;

        public string CurrentChapterID
        {
            get
            {
                return progressData.CurrentChapterID;
            }
        }

        public ProfileChapterHelper(ChapterProgressData progressData)
        {
            this.progressData = progressData;
        }

        public void InitDataManager(IDataStorage storage)
        {
            _data = storage;

            if (string.IsNullOrEmpty(CurrentChapterID))
            {
                progressData.CurrentChapterID = storage.First<DChapters>().UniqueID;
                if (!progressData.chapters.Any(o => o.ChapterId == CurrentChapterID))
                {
                    UpdateChapterProgress(new ChapterProgress(), CurrentChapterID);
                }
            }
        }

        public bool RewardIsReceived(string chapterId, int rewardIndx)
        {
            var chapterInfo = progressData.chapters.FirstOrDefault(o => o.ChapterId == chapterId);
            // Indexes 0 and 1 are the two mid-chapter rewards and 2 is finishing the chapter; any
            // other index logs an error and reads as not received.
            switch (rewardIndx)
            {
                case 0:
                    return chapterInfo.ReciveFirst;
                case 1:
                    return chapterInfo.ReciveSecond;
                case 2:
                    return chapterInfo.FinishedChapter;
                default:
                    Debug.LogError("Unknown rewrd index " + rewardIndx);
                    return false;
            }
        }

        public void SetReward(string chapterId, int rewardIndx)
        {
            var chapterInfo = progressData.chapters.FirstOrDefault(o => o.ChapterId == chapterId);
            switch (rewardIndx)
            {
                case 0:
                    chapterInfo.ReciveFirst = true;
                    break;
                case 1:
                    chapterInfo.ReciveSecond = true;
                    break;
                case 2:
                    chapterInfo.FinishedChapter = true;
                    break;
            }
            UpdateChapterProgress(chapterInfo, chapterId);
        }

        public int GetChapterProgress(string chapterId)
        {
            return progressData.chapters.FirstOrDefault(o => o.ChapterId == chapterId).CurrentTaskNumber;
        }

        /// <summary>
        /// Offers a reward only when progress exactly equals one threshold and that reward is
        /// unclaimed, otherwise -1; with RewardOneTask 3, RewardTwoTask 6 and TasksCount 10,
        /// progress 6 gives 1 until SetReward(id, 1) is called.
        /// </summary>
        public int GetChapterRewardIndex(string idChapter)
        {
            var chapterConfig = _data.ById<DChapters>(idChapter);
            int chapterProgress = GetChapterProgress(idChapter);
            if (chapterProgress == chapterConfig.RewardOneTask)
            {
                // Claimed state is looked up on idChapter.
                if (RewardIsReceived(idChapter, 0))
                {
                    return -1;
                }
                return 0;
            }
            else if (chapterProgress == chapterConfig.RewardTwoTask)
            {
                if (RewardIsReceived(idChapter, 1))
                {
                    return -1;
                }
                return 1;
            }
            else if (chapterProgress == chapterConfig.TasksCount)
            {
                if (RewardIsReceived(idChapter, 2))
                {
                    return -1;
                }
                return 2;
            }
            return -1;
        }

        public void TaskDone()
        {
            ChapterProgress chapterProgress = progressData.chapters.FirstOrDefault(o => o.ChapterId == CurrentChapterID);
            var chapterConfig = _data.ById<DChapters>(CurrentChapterID);
            chapterProgress.CurrentTaskNumber++;
            UpdateChapterProgress(chapterProgress, CurrentChapterID);
            CheckChapterDone(chapterProgress.CurrentTaskNumber, chapterConfig);
           
        }

        private void CheckChapterDone(int chapterCurrentTaskNumber, DChapters chapterConfig)
        {
            if (chapterCurrentTaskNumber == chapterConfig.TasksCount)
            {
                // Builds the next id by adding one to the number after the first underscore, so
                // "chapter_4" becomes "chapter_5"; the second part must parse as an int.
                var startData = chapterConfig.UniqueID.Split('_');
                var value = int.Parse(startData[1]) + 1;
                progressData.CurrentChapterID = string.Concat(startData[0], "_", value);
                UpdateChapterProgress(new ChapterProgress(), CurrentChapterID);
            }
        }

        private void UpdateChapterProgress(ChapterProgress progress, string chapterId)
        {
            // A new entry gets its id and is appended; otherwise every entry with chapterId is
            // removed first and the given entry is re-added at the end, so each id keeps one
            // entry.
            if (string.IsNullOrEmpty(progress.ChapterId))
            {
                progress.ChapterId = chapterId;
            }
            else
            {
                progressData.chapters.RemoveAll(o => o.ChapterId == chapterId);
            }
            progressData.chapters.Add(progress);
        }
    }
}
