// Stand-in for DOTween (DG.Tweening): a timeline of tweens and callbacks played as one tween.
using System.Collections.Generic;

namespace DG.Tweening
{
    public sealed class Sequence : Tween
    {
        private sealed class SequenceItem
        {
            public float m_fTime;
            public Tween m_tween;
            public TweenCallback m_callback;
            public bool m_bDone;
        }

        private readonly List<SequenceItem> m_listItems = new List<SequenceItem>();
        internal float m_fLastInsertTime;

        internal Sequence()
        {
            // A sequence's own time runs linearly; its tweens keep their own eases.
            m_ease = Ease.Linear;
        }

        /// <summary>Places a tween at a time of the sequence; it then plays only as part of it.</summary>
        internal void InsertTween(float fTime, Tween tween)
        {
            tween.m_sequenceParent = this;
            m_listItems.Add(new SequenceItem { m_fTime = fTime + tween.m_fDelay, m_tween = tween });
            m_fLastInsertTime = fTime;
            float fEnd = fTime + tween.m_fDelay + tween.m_fDuration;
            if (fEnd > m_fDuration)
            {
                m_fDuration = fEnd;
            }
        }

        /// <summary>Places a callback at the end of the sequence.</summary>
        internal void AddCallback(TweenCallback callback)
        {
            m_listItems.Add(new SequenceItem { m_fTime = m_fDuration, m_callback = callback });
        }

        internal override void Startup()
        {
        }

        internal override void Goto(float fPosition)
        {
            for (int i = 0; i < m_listItems.Count && m_bActive; i++)
            {
                SequenceItem item = m_listItems[i];
                if (fPosition < item.m_fTime || item.m_bDone)
                {
                    continue;
                }
                if (item.m_callback != null)
                {
                    item.m_bDone = true;
                    InvokeCallback(item.m_callback);
                    continue;
                }
                Tween tween = item.m_tween;
                if (!tween.m_bStarted)
                {
                    tween.m_bStarted = true;
                    tween.Startup();
                }
                float fLocal = fPosition - item.m_fTime;
                if (fLocal >= tween.m_fDuration)
                {
                    item.m_bDone = true;
                    tween.m_fPosition = tween.m_fDuration;
                    tween.Goto(tween.m_fDuration);
                    InvokeCallback(tween.m_onComplete);
                }
                else
                {
                    tween.m_fPosition = fLocal;
                    tween.Goto(fLocal);
                }
            }
        }

        internal override void Rewind()
        {
            // Back to the start values, the earliest tween last, so it has the final word.
            for (int i = m_listItems.Count - 1; i >= 0; i--)
            {
                SequenceItem item = m_listItems[i];
                item.m_bDone = false;
                if (item.m_tween != null && item.m_tween.m_bActive && item.m_tween.m_bStarted)
                {
                    item.m_tween.m_fPosition = 0f;
                    item.m_tween.Goto(0f);
                }
            }
        }

        internal override void OnKilled()
        {
            foreach (SequenceItem item in m_listItems)
            {
                if (item.m_tween != null && item.m_tween.m_bActive)
                {
                    item.m_tween.m_bActive = false;
                    item.m_tween.OnKilled();
                }
            }
        }
    }
}
