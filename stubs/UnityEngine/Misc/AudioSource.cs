// Stand-in for the Unity engine: AudioSource (nothing is heard; it keeps what it plays).
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool mute { get; set; }

        [System.NonSerialized] private bool m_bPlaying;
        [System.NonSerialized] private AudioClip m_lastClip;

        /// <summary>Since Play (a one-shot does not count, as in the engine).</summary>
        public bool isPlaying { get { return m_bPlaying && clip != null && isActiveAndEnabled; } }

        public void Play()
        {
            m_bPlaying = true;
            m_lastClip = clip;
        }

        public void PlayOneShot(AudioClip clip)
        {
            PlayOneShot(clip, 1f);
        }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            m_lastClip = clip;
        }
    }
}
