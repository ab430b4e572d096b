/*
 * Keeps a persisted singleton of analytics counters: attempts, restored lives, how many loading
 * events were sent, and purchases per booster type. The static constructor loads the instance once
 * through the file reader, and every method that changes state calls SetDirty afterwards. The
 * deserializing constructor and GetObjectData use the same fixed string keys, so saved files stay
 * readable only while both sides agree. Booster entries are created on demand by the BoostersData
 * property rather than at construction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Core;
using Game.Boosters;
using Game.Timing;
using Newtonsoft.Json;
using UnityEngine;


namespace Game.Profiles
{
    [Serializable]
    public class AnalyticsData : PersistentData
    {
        /// <summary>
        /// Number of loading events to send; isNeedSendLoadingEvent stays true until
        /// startLoadingNumber reaches it.
        /// </summary>
        const int LOADING_EVENTS_NUMBER = 2;

        public static AnalyticsData main { get; private set; }

        public int numberOfTries { get; private set; }
        public int restoreLifesAmount { get; private set; }
        public int startLoadingNumber { get; private set; }
        /// <summary>
        /// Set only by InitLoadingEvent and not among the serialized keys, so a deserialized
        /// instance starts with it false.
        /// </summary>
        public bool isLoadingInited { get; private set; }

        public bool isNeedSendLoadingEvent
        {
            get { return startLoadingNumber < LOADING_EVENTS_NUMBER; }
        }

        /// <summary>
        /// Replaced wholesale by the deserializing constructor when the saved data has a booster
        /// list.
        /// </summary>
        private List<AnalyticsBoosterData> boostersData = new List<AnalyticsBoosterData>();
        private List<AnalyticsBoosterData> BoostersData
        {
            get
            {
                // The list is extended only when its size differs from the number of Booster
                // values; e.g. a saved list of 5 entries with 6 enum values gets the one missing
                // type appended, and existing counts are kept.
                var boosters = Enum.GetValues(typeof(Booster));
                if (boostersData.Count != boosters.Length)
                {
                    foreach (Booster booster in boosters)
                    {
                        if (!boostersData.Exists((data) => { return data.type == booster; }))
                        {
                            boostersData.Add(new AnalyticsBoosterData(booster));
                        }
                    }
                }
                return boostersData;
            }
        }


        /// <summary>
        /// Runs once, before the type is first used, so main is read from storage before any caller
        /// touches it.
        /// </summary>
        static AnalyticsData()
        {
            main = new ObjectFileReader<AnalyticsData>().ReadData();
            var _ = SecureTimeManager.main; //to init
        }

        public AnalyticsData()
        {
        }

        public override string storagePath
        {
            get { return UnityEngine.Application.persistentDataPath + "/analytics.dat"; }
        }

        public void Reset()
        {
            numberOfTries = 0;
            restoreLifesAmount = 0;
            startLoadingNumber = 0;
            foreach (var booster in BoostersData)
            {
                booster.Reset();
            }

            SetDirty();
        }

        /// <summary>
        /// Same as Reset but keeps startLoadingNumber, so the loading-event progress survives a
        /// win.
        /// </summary>
        public void ResetAfterVictory()
        {
            numberOfTries = 0;
            restoreLifesAmount = 0;
            foreach (var booster in BoostersData)
            {
                booster.Reset();
            }

            SetDirty();
        }


        public void InitLoadingEvent(bool isFirstLaunch)
        {
            // A profile that is not on its first launch and has sent no loading event jumps
            // straight to the limit; e.g. 0 with isFirstLaunch false becomes 2, turning
            // isNeedSendLoadingEvent false. On first launch, or once counting has started, the
            // value is left alone.
            if (startLoadingNumber == 0 && !isFirstLaunch) startLoadingNumber = LOADING_EVENTS_NUMBER;
            isLoadingInited = true;
            SetDirty();
        }

        public void AddTry()
        {
            numberOfTries++;
            SetDirty();
        }

        public void SetLoadingDone()
        {
            startLoadingNumber++;
            SetDirty();
        }

        public void AddBoostersBought(Booster boosterType, int amount)
        {
            // First throws InvalidOperationException when no entry has the requested type.
            var boosterAmount = BoostersData.First((b) => { return b.type == boosterType; });
            boosterAmount.AddBought(amount);
            SetDirty();
        }

        public int GetBoosterAmountBought(Booster boosterType)
        {
            return BoostersData.First((b) => { return b.type == boosterType; }).amountBought;
        }

        public void AddOneLifeRestored()
        {
            restoreLifesAmount++;
            SetDirty();
        }

        public AnalyticsData(
            SerializationInfo info,
            StreamingContext context)
        {
            // Reads only the keys it recognizes, so unknown keys are skipped and a missing key
            // leaves that field at its default.
            var enumerator = info.GetEnumerator();
            while (enumerator.MoveNext())
            {
                switch (enumerator.Current.Name)
                {
                    case "burger.v1.01":
                        numberOfTries = info.GetInt32("burger.v1.01");
                        break;
                    case "burger.v1.05":
                        restoreLifesAmount = info.GetInt32("burger.v1.05");
                        break;
                    case "burger.v1.06":
                        startLoadingNumber = info.GetInt32("burger.v1.06");
                        break;
                    case "burger.v1.07":
                        boostersData = (List<AnalyticsBoosterData>)info.GetValue("burger.v1.07", typeof(List<AnalyticsBoosterData>));
                        break;
                }
            }
        }

        [System.Runtime.Serialization.OnDeserialized]
        void OnDeserialization(StreamingContext context)
        {
        }

        /// <summary>
        /// Writes the four keys the deserializing constructor reads; going through BoostersData
        /// adds any missing booster types before saving.
        /// </summary>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("burger.v1.01", numberOfTries);
            info.AddValue("burger.v1.05", restoreLifesAmount);
            info.AddValue("burger.v1.06", startLoadingNumber);
            info.AddValue("burger.v1.07", BoostersData);
        }
    }
}
