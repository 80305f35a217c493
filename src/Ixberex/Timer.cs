using System;
using System.Collections.Generic;
using UnityEngine;

namespace Ixberex
{
    /// <summary>
    /// Delayed and repeating callbacks, in scaled game time (Post2Scale) or real time
    /// (Post2Really). Each post returns an id for Cancel; the callback gets how many times it has
    /// fired so far (1 on the first call).
    /// </summary>
    public class Timer : TMonoSingleton<Timer>
    {
        private class TimerItem
        {
            public int m_nId;
            public Action<int> m_actCallback;
            public float m_fDelay;
            public float m_fElapsed;
            public int m_nRepeat;
            public int m_nCount;
            public bool m_bReally;
        }

        private int m_nNextId = 0;
        private List<TimerItem> m_listItems = new List<TimerItem>();

        /// <summary>
        /// Fires every delay seconds of scaled time, repeat times (once by default); a repeat of 0
        /// or less repeats until cancelled.
        /// </summary>
        public int Post2Scale(Action<int> callback, float delay, int repeat = 1)
        {
            return Post(callback, delay, repeat, false);
        }

        /// <summary>
        /// Fires once after delay seconds of real time, also while the game is paused
        /// (timeScale 0).
        /// </summary>
        public int Post2Really(Action<int> callback, float delay)
        {
            return Post(callback, delay, 1, true);
        }

        public void Cancel(int id)
        {
            for (int i = 0; i < m_listItems.Count; i++)
            {
                if (m_listItems[i].m_nId == id)
                {
                    m_listItems.RemoveAt(i);
                    return;
                }
            }
        }

        private int Post(Action<int> callback, float delay, int repeat, bool bReally)
        {
            TimerItem item = new TimerItem();
            item.m_nId = ++m_nNextId;
            item.m_actCallback = callback;
            item.m_fDelay = delay;
            item.m_nRepeat = repeat;
            item.m_bReally = bReally;
            m_listItems.Add(item);
            return item.m_nId;
        }

        void Update()
        {
            if (m_listItems.Count == 0)
            {
                return;
            }

            float fScaled = Time.deltaTime;
            float fReally = Time.unscaledDeltaTime;
            // Callbacks may post or cancel timers, so the pass runs over a copy and skips items
            // cancelled meanwhile.
            TimerItem[] items = m_listItems.ToArray();
            for (int i = 0; i < items.Length; i++)
            {
                TimerItem item = items[i];
                item.m_fElapsed += item.m_bReally ? fReally : fScaled;
                // A long frame fires a repeating timer once for every period it covered.
                while (item.m_fElapsed >= item.m_fDelay && m_listItems.Contains(item))
                {
                    item.m_fElapsed -= item.m_fDelay;
                    item.m_nCount++;
                    if (item.m_nRepeat > 0 && item.m_nCount >= item.m_nRepeat)
                    {
                        m_listItems.Remove(item);
                    }
                    if (item.m_actCallback != null)
                    {
                        item.m_actCallback(item.m_nCount);
                    }
                    if (item.m_fDelay <= 0f)
                    {
                        break;
                    }
                }
            }
        }
    }
}
