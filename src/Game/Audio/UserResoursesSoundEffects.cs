/*
 * Plays a reward sound when the player's stars, coins or gems go up, by comparing each change
 * message against totals cached from UserResources.
 */
using Core;

using Game.Profiles;

namespace Game.Audio
{
    public class UserResoursesSoundEffects : KitchenSoundEffect
    {
        int totalUserStars;
        int totalUserMoney;
        int totalUserGems;
        
        /// <summary>
        /// Totals are cached in Awake, so the first change message compares against the values at
        /// load.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            totalUserStars = UserResources.main.totalStars;
            totalUserMoney = UserResources.main.totalCoins;
            totalUserGems = UserResources.main.totalGems;
        }

        void Start()
        {
            ListenTo(GameEvent.USER_STARS_AMOUNT_CHANGED, OnStarsChange);
            ListenTo(GameEvent.USER_COINS_AMOUNT_CHANGED, OnMoneyChange);
            ListenTo(GameEvent.USER_GEMS_AMOUNT_CHANGED, OnCrystalsChange);
        }
        void OnMoneyChange()
        {
            // Only a rise plays the sound, but the cache always updates: coins going from 100 to
            // 150 play it, then 150 to 120 stays silent and 120 becomes the new baseline.
            if (UserResources.main.totalCoins > totalUserMoney)
            {
                player.PlayOneShot(SoundPlayKeys.GIVE_MONEY, PlaySoundMode.CanBePaused);
            }
            totalUserMoney = UserResources.main.totalCoins;

        }


        void OnStarsChange()
        {
            if (UserResources.main.totalStars > totalUserStars)
            {
                player.PlayOneShot(SoundPlayKeys.GIVE_STARTS, PlaySoundMode.CanBePaused);
            }
            totalUserStars = UserResources.main.totalStars;
        }

        void OnCrystalsChange()
        {
            if (UserResources.main.totalGems > totalUserGems)
            {
                player.PlayOneShot(SoundPlayKeys.GIVE_MONEY, PlaySoundMode.CanBePaused);
            }
            totalUserGems = UserResources.main.totalGems;
        }


    }
}
