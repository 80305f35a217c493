// Stand-in for the Unity engine: AudioSource (nothing is heard; it keeps what it plays).
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool mute { get; set; }
        public bool loop { get; set; }

        [System.NonSerialized] private bool m_bPlaying;
        [System.NonSerialized] private float m_fPlayedAt;

        /// <summary>Playing from Play until Stop, or until the clip's length has passed (unless it loops).</summary>
        public bool isPlaying
        {
            get
            {
                if (!m_bPlaying || clip == null)
                {
                    return false;
                }
                return loop || Time.unscaledTime - m_fPlayedAt < clip.length;
            }
        }

        /// <summary>The last clip started by Play or PlayOneShot.</summary>
        [System.NonSerialized] internal AudioClip m_lastClip;

        public void Play()
        {
            m_bPlaying = true;
            m_fPlayedAt = Time.unscaledTime;
            m_lastClip = clip;
        }

        public void Stop()
        {
            m_bPlaying = false;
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
