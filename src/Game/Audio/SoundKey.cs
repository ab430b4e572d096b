/*
 * Property attribute that marks string fields as sound keys, with an optional default key.
 */
using UnityEngine;

namespace Game.Audio
{
    public class SoundKey : PropertyAttribute
    {
        public string defaultKey;
    }
}
