/*
 * Adds up the seconds passed to Tick and runs the callback once they reach the interval. A
 * one-shot timer marks itself invalid before its callback runs.
 */
using System;

/// <summary>
/// Calls back after interval seconds (real time), once or every interval until Invalid is called.
/// SaTimerMgr runs it.
/// </summary>
public class SaTimer
{
    private float m_fInterval;
    private float m_fElapsed;
    private bool m_bRepeat;
    private bool m_bValid = true;
    private Action<SaTimer> m_callback;

    public SaTimer(float interval, Action<SaTimer> callback, bool repeat)
    {
        m_fInterval = interval;
        m_callback = callback;
        m_bRepeat = repeat;
    }

    public void Invalid()
    {
        m_bValid = false;
    }

    internal bool IsValid
    {
        get
        {
            return m_bValid;
        }
    }

    internal void Tick(float fDeltaTime)
    {
        if (!m_bValid)
        {
            return;
        }
        m_fElapsed += fDeltaTime;
        if (m_fElapsed < m_fInterval)
        {
            return;
        }
        // Keeps the overshoot so repeats don't drift. With interval 1 and elapsed 1.25, 0.25
        // carries over. A Tick fires at most once, even if it covers several intervals.
        m_fElapsed -= m_fInterval;
        if (!m_bRepeat)
        {
            m_bValid = false;
        }
        if (m_callback != null)
        {
            m_callback(this);
        }
    }
}
