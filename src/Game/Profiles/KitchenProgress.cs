/*
 * Records one kitchen's upgrade levels, their "new" flags and an unlock flag, looking upgrades up
 * by id with a linear search. An id missing from the list reads as level 0 and not new. Binary
 * serialization is handled through ISerializable: GetObjectData writes the list, name and IsUnlock
 * under fixed keys, and the private constructor reads them back.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Linq;
using System.Text;

namespace Game.Profiles
{
    [Serializable]
    public class KitchenProgress : ISerializable
    {
        [Serializable]
        [DataContract]
        private class UpgradeProgress
        {
            [DataMember(Name = "upgradeId")]
            public string upgradeId { get; private set; }
            [DataMember(Name = "level")]
            public int level;
            [DataMember(Name = "isNew")]
            public bool isNew;

            public UpgradeProgress(string upgradeId, int level)
            {
                this.upgradeId = upgradeId;
                this.level = level;
                isNew = false;
            }
        }

        public string kitchenName { get; private set; }
        private List<UpgradeProgress> upgradesLevels = new List<UpgradeProgress>();
        /// <summary>
        /// Both public-facing constructors set it to true, but the serialization constructor does
        /// not, so saved data without the "burger_kostul" entry loads it as false.
        /// </summary>
        public bool IsUnlock;

        private KitchenProgress()
        {
            IsUnlock = true;
        }

        public KitchenProgress(string kitchenName)
        {
            this.kitchenName = kitchenName;
            IsUnlock = true;
        }

        /// <summary>
        /// Reads only the keys present, in any order, so a missing entry leaves that member at its
        /// default: the empty upgrade list from the initializer, a null kitchenName, or IsUnlock
        /// false.
        /// </summary>
        private KitchenProgress(SerializationInfo info, StreamingContext context)
        {
            var enumerator = info.GetEnumerator();
            while (enumerator.MoveNext())
            {

                switch (enumerator.Current.Name)
                {
                    case "burger.v1.01":
                        upgradesLevels = (List<UpgradeProgress>)info.GetValue("burger.v1.01", typeof(List<UpgradeProgress>));
                        break;
                    case "burger.v1.02":
                        kitchenName = info.GetString("burger.v1.02");
                        break;
                    case "burger_kostul":
                        IsUnlock = info.GetBoolean("burger_kostul");
                        break;
                }
            }
        }

        public int GetUpgradeLevel(string upgrade)
        {
            UpgradeProgress upgradeProgress = upgradesLevels.Find(l => l.upgradeId == upgrade);
            if (upgradeProgress == null)
                return 0;

            return upgradeProgress.level;
        }

        public bool HasNew()
        {
            return upgradesLevels.Any(o => o.isNew);
        }

        public bool IsNewUpgrade(string upgrade)
        {
            UpgradeProgress upgradeProgress = upgradesLevels.Find(l => l.upgradeId == upgrade);
            return upgradeProgress == null ? false : upgradeProgress.isNew;
        }

        /// <summary>
        /// Updates an existing entry in place or appends one with isNew false; the new flag is
        /// never changed here.
        /// </summary>
        public void SetUpgradeLevel(string upgrade, int level)
        {
            UpgradeProgress upgradeProgress = upgradesLevels.Find(l => l.upgradeId == upgrade);
            if (upgradeProgress != null)
            {
                upgradeProgress.level = level;
            }
            else
            {
                upgradesLevels.Add(new UpgradeProgress(upgrade, level));
            }
        }

        /// <summary>
        /// Does nothing for an upgrade with no entry, so its level must be set first for the flag
        /// to stick.
        /// </summary>
        public void SetUpgradeAsNew(string upgrade, bool isNew)
        {
            UpgradeProgress upgradeProgress = upgradesLevels.Find(l => l.upgradeId == upgrade);
            if (upgradeProgress != null)
            {
                upgradeProgress.isNew = isNew;
            }
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("burger.v1.01", upgradesLevels);
            info.AddValue("burger.v1.02", kitchenName);
            info.AddValue("burger_kostul", IsUnlock);
        }

        /// <summary>
        /// Joins the name and then, per upgrade in list order, id, level and flag with no
        /// separators; kitchen "A" with upgrade "grill" at level 2, not new, gives "Agrill2False".
        /// </summary>
        public string GetSecurityString()
        {
            StringBuilder result = new StringBuilder();

            result.Append(kitchenName);

            foreach (var level in upgradesLevels)
            {
                result.Append(level.upgradeId);
                result.Append(level.level.ToString());
                result.Append(level.isNew.ToString());
            }
            return result.ToString();
        }
    }

}
