// Stand-in for DOTween (DG.Tweening): the base of every tween and sequence, played on the engine's frames.
using System;
using DG.Tweening.Core;

namespace DG.Tweening
{
    public abstract class Tween
    {
        internal object m_objId;
        internal object m_objTarget;
        internal Ease m_ease = Ease.OutQuad;
        internal float m_fDelay;
        internal float m_fElapsedDelay;
        internal float m_fDuration;
        internal int m_nLoops = 1;
        internal int m_nCompletedLoops;
        internal float m_fPosition;
        internal TweenCallback m_onComplete;
        internal Sequence m_sequenceParent;
        internal bool m_bActive = true;
        internal bool m_bStarted;
        internal bool m_bCompleted;

        /// <summary>Reads what the tween starts from (a tweener's start value), once, when it starts.</summary>
        internal abstract void Startup();

        /// <summary>Puts the tween at a position of one loop (0..duration).</summary>
        internal abstract void Goto(float fPosition);

        /// <summary>Goes back to the start of a loop before the next one begins.</summary>
        internal virtual void Rewind()
        {
        }

        /// <summary>A tween whose target object has been destroyed stops without a word.</summary>
        internal bool IsTargetDestroyed()
        {
            UnityEngine.Object objTarget = m_objTarget as UnityEngine.Object;
            return !ReferenceEquals(objTarget, null) && objTarget == null;
        }

        /// <summary>Moves a stand-alone tween on by one frame's time.</summary>
        internal void Advance(float fDeltaTime)
        {
            if (m_fElapsedDelay < m_fDelay)
            {
                m_fElapsedDelay += fDeltaTime;
                if (m_fElapsedDelay < m_fDelay)
                {
                    return;
                }
                fDeltaTime = m_fElapsedDelay - m_fDelay;
                m_fElapsedDelay = m_fDelay;
            }
            if (!m_bStarted)
            {
                m_bStarted = true;
                Startup();
            }
            m_fPosition += fDeltaTime;
            while (m_bActive && m_fPosition >= m_fDuration)
            {
                bool bLastLoop = m_nLoops >= 0 && m_nCompletedLoops + 1 >= m_nLoops;
                if (bLastLoop)
                {
                    m_fPosition = m_fDuration;
                    Goto(m_fDuration);
                    m_nCompletedLoops++;
                    if (m_bActive)
                    {
                        Finish();
                    }
                    return;
                }
                if (m_fDuration <= 0f)
                {
                    // An endless loop of no length stays at its end.
                    m_fPosition = 0f;
                    Goto(m_fDuration);
                    return;
                }
                Goto(m_fDuration);
                m_nCompletedLoops++;
                m_fPosition -= m_fDuration;
                if (m_bActive)
                {
                    Rewind();
                }
            }
            if (m_bActive)
            {
                Goto(m_fPosition);
            }
        }

        /// <summary>Ends the tween: its OnComplete runs, then it is killed.</summary>
        internal void Finish()
        {
            m_bCompleted = true;
            InvokeCallback(m_onComplete);
            m_bActive = false;
            OnKilled();
        }

        /// <summary>Stops the tween for good; with bComplete it first jumps to its end and calls OnComplete.</summary>
        internal void KillTween(bool bComplete)
        {
            if (!m_bActive)
            {
                return;
            }
            if (bComplete && !m_bCompleted)
            {
                if (!m_bStarted)
                {
                    m_bStarted = true;
                    Startup();
                }
                m_fPosition = m_fDuration;
                Goto(m_fDuration);
                if (m_bActive)
                {
                    Finish();
                    return;
                }
            }
            m_bActive = false;
            OnKilled();
        }

        internal virtual void OnKilled()
        {
        }

        internal static void InvokeCallback(TweenCallback callback)
        {
            if (callback == null)
            {
                return;
            }
            try
            {
                callback();
            }
            catch (Exception e)
            {
                // As DOTween's safe mode does: the error is logged and the tweens go on.
                UnityEngine.Debug.LogException(e);
            }
        }
    }
}
