/*
 * Keeps the player's coins, stars and gems in EncryptedInt values behind one static instance,
 * which the static constructor loads from file. Saving writes a version, a checksum and the three
 * values under "param" keys. Loading reads them back, recomputes the checksum from the loaded
 * values and compares it with the stored hash: a mismatch resets to the defaults, otherwise each
 * value is re-wrapped in a new EncryptedInt. Changes add a signed delta, can notify listeners, and
 * mark the data dirty.
 */
using System;
using System.Runtime.Serialization;
using UnityEngine;
using Game.Data;
using Core.Security;
using Core;

namespace Game.Profiles
{
	[Serializable]
	public class UserResources : PersistentData
	{
		/// <summary>
		/// These defaults must match Reset, and they also stay in place for any param key missing
		/// from a saved file.
		/// </summary>
		private EncryptedInt coins = new EncryptedInt(100);
		private EncryptedInt stars = new EncryptedInt(0);
		private EncryptedInt gems = new EncryptedInt(25);

		const int VERSION = 3;
		string loadedCheckSum = null;
		int loadedVersion;

		public static UserResources main { get; private set;}

		static UserResources()
		{
			ObjectFileReader<UserResources> reader = new ObjectFileReader<UserResources>();
			main = reader.ReadData ();
		}

		private UserResources() {}
		public UserResources(SerializationInfo info, StreamingContext context) 
		{
			SerializationInfoEnumerator infoEnum = info.GetEnumerator ();

			// GetInt32 and GetString throw a SerializationException when "v" or "hash" is missing
			// from the stream.
			loadedVersion = info.GetInt32("v");
			loadedCheckSum = info.GetString("hash");

			// Only the three known keys are applied; other entries are skipped.
			while (infoEnum.MoveNext ()) 
			{
				switch (infoEnum.Current.Name) 
				{
				case "param.01":
					stars = (EncryptedInt)info.GetValue("param.01", typeof(EncryptedInt));
					break;
				case "param.02":
					coins = (EncryptedInt)info.GetValue("param.02", typeof(EncryptedInt));
					break;
				case "param.03":
					gems = (EncryptedInt)info.GetValue("param.03", typeof(EncryptedInt));
					break;
				}
			}
		}

		#region  DATA FIELDS

		/// <summary>
		/// Gets the total coins.
		/// </summary>
		/// <value>The total coins.</value>
		public int totalCoins
		{
			get { return coins.value; }
		}

		/// <summary>
		/// Gets the total stars
		/// </summary>
		/// <value>The total stars.</value>
		public int totalStars
		{
			get { return stars.value; }
		}

		/// <summary>
		/// Gets the total gems
		/// </summary>
		/// <value>The total gems.</value>
		public int totalGems
		{
			get { return gems.value; }
		}
	
		#endregion

		#region DATA METHODS

		/// <summary>
		/// Changes the amount of buying coins.
		/// </summary>
		/// <param name="count">Count.</param>
		/// <param name="notif">If set to <c>true</c> notif.</param>
		private void ChangeCoinsAmount(int count, bool notif)
		{
			// Adds a signed delta, so a negative count spends; this method does no lower-bound
			// check.
			coins.SetValue(totalCoins + count);
			if(notif)
			 {
				Notify("USER_COINS_AMOUNT_CHANGED");
			}
			SetDirty();
		}

		/// <summary>
		/// Changes the amount of buying gems.
		/// </summary>
		/// <param name="count">Count.</param>
		/// <param name="notif">If set to <c>true</c> notif.</param>
		private void ChangeGemsAmount(int count, bool notif)
		{
			gems.SetValue(totalGems + count);
			if(notif)
			{
				Notify("USER_GEMS_AMOUNT_CHANGED");
			}
			SetDirty();
		}

		/// <summary>
		/// Changes the amount of buying stars.
		/// </summary>
		/// <param name="count">Count.</param>
		/// <param name="notif">If set to <c>true</c> notif.</param>
		private void ChangeStarsAmount(int count, bool notif)
		{
			stars.SetValue(totalStars + count);
			if(notif)
			{
				Notify("USER_STARS_AMOUNT_CHANGED");
			}
			SetDirty();
			
		}
		
        public int GetResourses(Currency type)
        {
			switch (type)
			{
				case Currency.Gem:
					return totalGems;
				case Currency.Coins:
					return totalCoins;
                case Currency.Stars:
                    return totalStars;

				// An unknown currency is logged and counts as zero.
				default: Debug.LogError("Currency not found " + type); return 0;
			}
		}

        /// <summary>
        /// An unknown currency falls through every case, so nothing changes and nothing is
        /// notified.
        /// </summary>
        public void ChangeCurrencyAmount(Currency type, int amount,bool changesMustBeShown = true)
        {
            switch (type)
            {
                case Currency.Gem:
                    ChangeGemsAmount(amount,changesMustBeShown);
                    break;
               case Currency.Stars:
                    ChangeStarsAmount(amount, changesMustBeShown);
                    break;
                case Currency.Coins:
                    ChangeCoinsAmount(amount, changesMustBeShown);
                    break;
            }
        }

        #endregion

        #region PERSISTENT DATA SPECIFIC 

        public override string storagePath 
        {
			get 
			{
				return Application.persistentDataPath + "/profile_r.dat";
			}
		}

		[OnDeserialized]
		void OnDeserialization(StreamingContext context)
		{			
			// Runs after the deserialization constructor, so the checksum is computed from the
			// values just read.
			if(GetCheckSum(loadedVersion) != loadedCheckSum) 
			{
				// Reset marks the data dirty so the default values can be written back.
				this.Reset();
				return;
			}

			ProtectValues();
		}

		void ProtectValues()
		{
			// Builds fresh EncryptedInt instances from the decoded values.
			coins = new EncryptedInt(coins.value);
			stars = new EncryptedInt(stars.value);
			gems = new EncryptedInt(gems.value);
		}

		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// The hash is computed from the values being saved, so any value edited in the file no
			// longer matches and the next load resets.
			info.AddValue("hash", GetCheckSum(VERSION));
			info.AddValue("v", VERSION);

			info.AddValue("param.01", stars);
			info.AddValue("param.02", coins);
			info.AddValue("param.03", gems);
		}

		public void Reset()
		{
			coins = new EncryptedInt (100);
			stars = new EncryptedInt (0);
			gems = new EncryptedInt (25);
			SetDirty();
		}

		string GetCheckSum(int version) 
		{
			// The hash covers the salt prefix and each value's security string in a fixed order,
			// so changing the prefix, labels or order makes every existing save fail the check and
			// reset.
			return Md5Sum.Get (
					"CHECKSUM_SALT_PLACEHOLDER:" +
					"pcv:" + coins.GetSecurityString() +
					"psv:" + stars.GetSecurityString() +
					"pcv:" + gems.GetSecurityString()
				);
		}

		#endregion
	}
}
