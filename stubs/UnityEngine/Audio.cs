// Engine stand-in: AudioSource and AudioClip as plain holders; nothing is played.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        // In seconds; a clip defined in an asset bundle file may set it.
        [SerializeField]
        private float m_Length = 0f;

        private AudioClip()
        {
        }

        public float length
        {
            get { return m_Length; }
        }
    }

    /// <summary>Keeps its settings and whether it plays; a clip played here never ends on its own.</summary>
    public sealed class AudioSource : Behaviour
    {
        private AudioClip m_Clip;
        private float m_Volume = 1f;
        private bool m_Loop;
        private bool m_Mute;
        private bool m_Playing;
        private bool m_Paused;

        public AudioClip clip
        {
            get { return m_Clip; }
            set { m_Clip = value; }
        }

        public float volume
        {
            get { return m_Volume; }
            set { m_Volume = Mathf.Clamp(value, 0f, 1f); }
        }

        public bool loop
        {
            get { return m_Loop; }
            set { m_Loop = value; }
        }

        /// <summary>True after Play with a clip, until Stop or Pause.</summary>
        public bool isPlaying
        {
            get { return m_Playing && !m_Paused; }
        }

        public void Play()
        {
            m_Playing = m_Clip != null;
            m_Paused = false;
        }

        public void Pause()
        {
            if (m_Playing) m_Paused = true;
        }

        public void UnPause()
        {
            m_Paused = false;
        }

        public void Stop()
        {
            m_Playing = false;
            m_Paused = false;
        }

        public void PlayOneShot(AudioClip clip)
        {
        }
    }
}
