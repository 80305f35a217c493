// Stand-in for the Unity engine: the coroutine scheduler, resumed by the engine loop each frame.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    internal static class Coroutines
    {
        private static List<Coroutine> s_list = new List<Coroutine>();

        internal static void Reset()
        {
            s_list = new List<Coroutine>();
        }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine c = new Coroutine(owner, routine);
            s_list.Add(c);
            Advance(c);
            return c;
        }

        /// <summary>Runs the routine up to its next wait; what it yields decides when it goes on.</summary>
        private static void Advance(Coroutine c)
        {
            while (!c.m_bDone)
            {
                c.m_wait = null;
                bool bMore;
                try
                {
                    bMore = c.m_routine.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    bMore = false;
                }
                if (c.m_bDone)
                {
                    return;
                }
                if (!bMore)
                {
                    Finish(c);
                    return;
                }
                object y = c.m_routine.Current;
                c.m_nYieldFrame = Time.frameCount;
                CustomYieldInstruction custom = y as CustomYieldInstruction;
                if (custom != null)
                {
                    if (!custom.keepWaiting)
                    {
                        continue;
                    }
                    c.m_wait = custom;
                    return;
                }
                IEnumerator nested = y as IEnumerator;
                if (nested != null)
                {
                    y = Start(c.m_owner, nested);
                }
                Coroutine child = y as Coroutine;
                if (child != null)
                {
                    if (child.m_bDone)
                    {
                        continue;
                    }
                    c.m_wait = child;
                    return;
                }
                WaitForSeconds wfs = y as WaitForSeconds;
                if (wfs != null)
                {
                    c.m_fResumeAt = Time.time + wfs.m_fSeconds;
                }
                c.m_wait = y;
                return;
            }
        }

        private static void Finish(Coroutine c)
        {
            c.m_bDone = true;
            s_list.Remove(c);
            foreach (Coroutine parent in s_list.ToArray())
            {
                if (parent.m_wait == c && !parent.m_bDone)
                {
                    Advance(parent);
                }
            }
        }

        /// <summary>Resumes the coroutines whose wait is over: the frame's pass, or the end-of-frame pass.</summary>
        internal static void Tick(bool bEndOfFrame)
        {
            foreach (Coroutine c in s_list.ToArray())
            {
                if (c.m_bDone || Object.IsNull(c.m_owner))
                {
                    continue;
                }
                if (IsReady(c, bEndOfFrame))
                {
                    Advance(c);
                }
            }
        }

        private static bool IsReady(Coroutine c, bool bEndOfFrame)
        {
            object w = c.m_wait;
            if (bEndOfFrame)
            {
                return w is WaitForEndOfFrame;
            }
            if (w is WaitForEndOfFrame)
            {
                return false;
            }
            if (w is Coroutine)
            {
                return ((Coroutine)w).m_bDone;
            }
            if (w is CustomYieldInstruction)
            {
                return !((CustomYieldInstruction)w).keepWaiting;
            }
            if (Time.frameCount <= c.m_nYieldFrame)
            {
                return false;
            }
            if (w is WaitForSeconds)
            {
                return Time.time >= c.m_fResumeAt;
            }
            return true;
        }

        internal static void Stop(MonoBehaviour owner, Coroutine routine)
        {
            if (routine != null && routine.m_owner == owner)
            {
                Remove(routine);
            }
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine c in s_list.ToArray())
            {
                if ((object)c.m_owner == (object)owner)
                {
                    Remove(c);
                }
            }
        }

        private static void Remove(Coroutine c)
        {
            c.m_bDone = true;
            s_list.Remove(c);
        }
    }
}
