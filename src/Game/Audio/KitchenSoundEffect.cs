/*
 * Base for sound components: Awake takes the scene's KitchenSoundController as the player that
 * subclasses play through.
 */
using UnityEngine;

using Core;

namespace Game.Audio
{
    public abstract class KitchenSoundEffect : BaseGameEntity
    {
        protected ISoundPlayer player { get; private set; }
        protected virtual void Awake()
        {
            player = KitchenSoundController.main;
        }
        
        protected virtual void OnDestroy()
        {
        }
    }
}
