/*
 * Plays level-wide sounds for one kitchen: a goal sound each time the level goal advances, the
 * kitchen's ambient theme when the kitchen activates, an upgrade sound after the upgrade animation
 * delay, and a win or loss sound at the end. PrepareKitchenLevel must run before LeaveKitchen,
 * since both pick their events from the stored goal type.
 */
using System.Collections;

using UnityEngine;
using Core;
using Core.Data.Levels;

using Game.Data.Levels;

namespace Game.Audio
{
    public class LevelSoundsEffect : KitchenSoundEffect
    {
        LevelGoalType goalType;
        string kitchenSoundKey;

        public void PrepareKitchenLevel(LevelParam<LevelGoalType> param, string settingsKitchenSoundKey, bool hasNewGraded)
        {
            goalType = param.Type;
            kitchenSoundKey = settingsKitchenSoundKey;
            SubscribeToGoalEvents();

            // The upgrade sound waits for the upgrade animation's start delay so that it begins
            // with the animation.
            if (hasNewGraded)
            {
                StartCoroutine(PlayUpgradeSound());
            }
        }

        private IEnumerator PlayUpgradeSound()
        {
            yield return new WaitForSeconds(AnimationsSettings.main.upgradeAnimation.startDelay);

            KitchenSoundController.main.PlayOneShot(SoundPlayKeys.ANIMATE_UPGRADE,
                PlaySoundMode.CanBePaused);
        }

        public void LeaveKitchen()
        {
            UnsubsribeFromGoalType();
        }



        void SubscribeToGoalEvents()
        {
            // Products levels sound on each dish a visitor takes and Likes levels on each visitor
            // like; other goal types get no goal sound.
            if (goalType == LevelGoalType.Products)
                ListenTo(GameEvent.PRODUCT_TAKEN_BY_VISITOR, PlayGoalSound);
            else if(goalType == LevelGoalType.Likes)
                ListenTo<int>(GameEvent.VISITOR_LIKED, VisitorLiked);
            ListenTo(GameEvent.KITCHEN_ACTIVATED, PlayKitchenAmbient);
        }

        public void PlayKitchenAmbient()
        {
            player.PlayAmbientMusic(kitchenSoundKey);

        }


        void UnsubsribeFromGoalType()
        {
            // Mirrors SubscribeToGoalEvents through the stored goalType, so the handlers removed
            // are the ones that were added.
            if (goalType == LevelGoalType.Products)
                Ignore(GameEvent.PRODUCT_TAKEN_BY_VISITOR, PlayGoalSound);
            else if (goalType == LevelGoalType.Likes)
                Ignore<int>(GameEvent.VISITOR_LIKED, VisitorLiked);
            Ignore(GameEvent.KITCHEN_ACTIVATED, PlayKitchenAmbient);
        }

        void VisitorLiked(int obj)
        {
            PlayGoalSound();
        }

        void PlayGoalSound()
        {
            player.PlayOneShot(SoundPlayKeys.GIVE_DISH, PlaySoundMode.CanBePaused);
        }

        public void PlayLevelFinishSound(bool succesfull)
        {
            var message = succesfull ? SoundPlayKeys.LEVEL_COMPLETE : SoundPlayKeys.LEVEL_FAILED;
            // Music and both effect sources are stopped first so the result sound plays alone, on
            // the source that a pause leaves running.
            player.StopPlayAmbientMusic();
            player.StopPlaySfxMusic();
            player.PlayOneShot(message, PlaySoundMode.PlayAlways);
        }
    }
}
