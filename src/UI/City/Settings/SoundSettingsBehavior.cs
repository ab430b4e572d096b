/*
 * Holds on/off flags for sound and music and exposes them through ISoundSettingsView. Setting a
 * flag raises the matching volume event with 1 or 0, and AplySound raises the save event. The
 * constructor hands the object to SoundVolumeController.
 */
using System;
using Game.Audio;
using UnityEngine.Events;

/// <summary>
/// Behavior of sound settings screen
/// </summary>
namespace UI.City.Settings
{
	public class SoundSettingsBehavior : ISoundSettingsView
	{
		private bool _musicOn;
		private bool _soundOn;
		private Action _onSaveChanges;
		private UnityAction<float> _changeSfx;
		private UnityAction<float> _changeMusic;

		public bool MusicOn
		{
			get { return _musicOn; }
			set
			{
				_musicOn = value;
				if (_changeMusic != null)
					_changeMusic(value ? 1f : 0f);
			}
		}

		public bool SoundOn
		{
			get { return _soundOn; }
			set
			{
				_soundOn = value;
				if (_changeSfx != null)
					_changeSfx(value ? 1f : 0f);
			}
		}

		public SoundSettingsBehavior()
		{
			Game.Audio.SoundVolumeController.SetSoundSettingsGUI(this);
		}

		/// <summary>
		/// Loaded values go straight into the fields, not the properties, so loading raises no
		/// volume event. Any value above zero counts as on; for example, 0.3 gives true.
		/// </summary>
		void ISoundSettingsView.SetSaveValues(float sfx, float music)
		{
			_soundOn = sfx > 0f;
			_musicOn = music > 0f;
		}

		event UnityAction<float> ISoundSettingsView.ChangeSFXvolumeEvent
		{
			// Removing before adding keeps a handler from being registered twice, so each change
			// calls it once.
			add
			{
				_changeSfx -= value;
				_changeSfx += value;
			}
			remove { _changeSfx -= value; }
		}

		event UnityAction<float> ISoundSettingsView.ChangeMuzicvolumeEvent
		{
			add
			{
				_changeMusic -= value;
				_changeMusic += value;
			}
			remove { _changeMusic -= value; }
		}

		event Action ISoundSettingsView.SaveValuesEvent
		{
			add
			{
				_onSaveChanges -= value;
				_onSaveChanges += value;
			}
			remove { _onSaveChanges -= value; }
		}

		public void AplySound()
		{
			if (_onSaveChanges != null)
				_onSaveChanges();
		}
	}
}
