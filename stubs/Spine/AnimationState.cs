// Stand-in for the Spine runtime (Spine): the animations playing and queued on each track of a skeleton.
using System.Collections.Generic;

namespace Spine
{
    public class AnimationState
    {
        // No skeleton data is loaded, so every animation lasts no time: a queued entry starts once its
        // delay, counted from the start of the entry before it, has passed.
        private readonly List<TrackEntry> m_listCurrent = new List<TrackEntry>();
        private readonly List<Queue<TrackEntry>> m_listQueued = new List<Queue<TrackEntry>>();

        /// <summary>Queues the animation after the track's last entry; on an empty track it plays after delay seconds.</summary>
        public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
        {
            EnsureTrack(trackIndex);
            TrackEntry entry = new TrackEntry(new Animation(animationName), loop, delay > 0f ? delay : 0f);
            if (m_listCurrent[trackIndex] == null)
            {
                m_listCurrent[trackIndex] = entry;
            }
            else
            {
                m_listQueued[trackIndex].Enqueue(entry);
            }
            return entry;
        }

        /// <summary>The entry playing on the track, or null.</summary>
        public TrackEntry GetCurrent(int trackIndex)
        {
            return trackIndex >= 0 && trackIndex < m_listCurrent.Count ? m_listCurrent[trackIndex] : null;
        }

        internal void Update(float fDelta)
        {
            for (int i = 0; i < m_listCurrent.Count; i++)
            {
                TrackEntry current = m_listCurrent[i];
                if (current == null)
                {
                    continue;
                }
                float fTime = fDelta;
                if (current.m_fDelay > 0f)
                {
                    // The entry that opened the track waits out its delay before its time runs.
                    current.m_fDelay -= fTime;
                    if (current.m_fDelay > 0f)
                    {
                        continue;
                    }
                    fTime = -current.m_fDelay;
                    current.m_fDelay = 0f;
                }
                current.m_fTrackTime += fTime;
                Queue<TrackEntry> queue = m_listQueued[i];
                while (queue.Count > 0 && current.m_fTrackTime >= queue.Peek().m_fDelay)
                {
                    TrackEntry next = queue.Dequeue();
                    next.m_fTrackTime = current.m_fTrackTime - next.m_fDelay;
                    next.m_fDelay = 0f;
                    current = next;
                }
                m_listCurrent[i] = current;
            }
        }

        private void EnsureTrack(int nTrackIndex)
        {
            while (m_listCurrent.Count <= nTrackIndex)
            {
                m_listCurrent.Add(null);
                m_listQueued.Add(new Queue<TrackEntry>());
            }
        }
    }
}
