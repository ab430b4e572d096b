/*
 * Stores per-booster lock flags, each serialized under its own data-contract name and starting
 * locked, and answers whether a given booster is locked. JazzBand, MasterChef and NeatCooking
 * return their flags, while MoreVisitors, MoreTime, SecondChance and any other value return false.
 * GetSecurityString concatenates all five flags in a fixed order.
 */
using System;
using System.Runtime.Serialization;
using System.Text;
using Core;
using Game.Boosters;
using Newtonsoft.Json;
using UnityEngine;

namespace Game.Profiles
{
    [Serializable]
    [DataContract]
    public class BoosterLock
    {
        [DataMember(Name = "neatCookingLock")]
        public bool neatCookingLock = true;

        [DataMember(Name = "masterCheafLock")]
        public bool masterCheafLock = true;

        [DataMember(Name = "jazzBandLock")]
        public bool jazzBandLock = true;

        [DataMember(Name = "moreVisitorsLock")]
        public bool moreVisitorsLock = true;

        [DataMember(Name = "moreTimeLock")]
        public bool moreTimeLock = true;

        public bool BoosterIsLock(Booster booster)
        {
            switch (booster)
            {
                case Booster.JazzBand:
                    return jazzBandLock;
                case Booster.MasterChef:
                    return masterCheafLock;
                case Booster.NeatCooking:
                    return neatCookingLock;
                case Booster.MoreVisitors:
                case Booster.MoreTime:
                case Booster.SecondChance:
                    return false;
            }

            return false;
        }

        /// <summary>
        /// Appends each bool as text in declaration order; e.g. all five locked gives
        /// "TrueTrueTrueTrueTrue", so reordering or adding fields changes the string.
        /// </summary>
        public string GetSecurityString()
        {
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.Append(neatCookingLock);
            stringBuilder.Append(masterCheafLock);
            stringBuilder.Append(jazzBandLock);
            stringBuilder.Append(moreVisitorsLock);
            stringBuilder.Append(moreTimeLock);

            return stringBuilder.ToString();
        }
    }
}
