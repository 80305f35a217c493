// Stand-in for the Spine runtime (Spine): one animation played, or waiting to play, on a track.
namespace Spine
{
    public class TrackEntry
    {
        private readonly Animation m_animation;
        private readonly bool m_bLoop;
        internal float m_fDelay;
        internal float m_fTrackTime;

        internal TrackEntry(Animation animation, bool bLoop, float fDelay)
        {
            m_animation = animation;
            m_bLoop = bLoop;
            m_fDelay = fDelay;
        }

        public Animation Animation
        {
            get { return m_animation; }
        }

        public bool Loop
        {
            get { return m_bLoop; }
        }
    }
}
