/*
 * Sound settings view: takes saved volumes, raises per-channel float change events and a save
 * event.
 */
using System;
using UnityEngine.Events;

namespace Game.Audio
{
    public interface ISoundSettingsView
    {
        void SetSaveValues(float sfx, float music);

        event UnityAction<float> ChangeSFXvolumeEvent;
        event UnityAction<float> ChangeMuzicvolumeEvent;
        event Action SaveValuesEvent;
    }
}
