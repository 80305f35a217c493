using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs the SaTimers every frame in real time (not slowed by the time scale). It lives on the
/// messenger object, so it is null until Platform.Init has run.
/// </summary>
public class SaTimerMgr : MonoBehaviour
{
    private static SaTimerMgr s_instance;

    private List<SaTimer> m_listTimers = new List<SaTimer>();

    public static SaTimerMgr Current
    {
        get
        {
            if (s_instance == null && Platform.UnityMessenger != null)
            {
                s_instance = Platform.UnityMessenger.gameObject.AddComponent<SaTimerMgr>();
            }
            return s_instance;
        }
    }

    public void AddTimer(SaTimer timer)
    {
        if (timer != null && !m_listTimers.Contains(timer))
        {
            m_listTimers.Add(timer);
        }
    }

    private void Update()
    {
        // A callback may add or stop timers, so the frame works on a copy.
        SaTimer[] timers = m_listTimers.ToArray();
        for (int i = 0; i < timers.Length; i++)
        {
            timers[i].Tick(Time.unscaledDeltaTime);
        }
        m_listTimers.RemoveAll(timer => !timer.IsValid);
    }
}
