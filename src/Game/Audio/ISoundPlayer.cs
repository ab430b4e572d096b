/*
 * Three audio contracts: one-shot and ambient playback with their stop calls, plus separate
 * setters for kitchen music volume and SFX volume.
 */
namespace Game.Audio
{
    public interface ISoundPlayer
    {
        void PlayOneShot(string key, PlaySoundMode mode);
        void StopPlayAmbientMusic();
        void PlayAmbientMusic(string key);
        void StopPlaySfxMusic();
    }
    
    public interface IKitchenMusic
    {
        void SetMusicVolume(float value);
    }

    public interface IKitchenSound
    {
        void SetSFXSound(float volume);
    }
}
