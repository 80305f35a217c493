using System;
using System.Collections.Generic;

/// <summary>
/// Waits for a set number of WaterfallAni to end, then runs the finished callback once.
/// </summary>
public class WaterfallAniGroup
{
    private int m_nCount;
    private int m_nFinished = 0;
    private List<WaterfallAni> m_listAnis = new List<WaterfallAni>();
    private Action<WaterfallAniGroup> m_actFinished;

    /// <summary>
    /// count: how many animations will be added.
    /// </summary>
    public WaterfallAniGroup(int count)
    {
        m_nCount = count;
    }

    public void SetAniFinishedCallback(Action<WaterfallAniGroup> callback)
    {
        m_actFinished = callback;
    }

    public void Add(WaterfallAni ani)
    {
        m_listAnis.Add(ani);
        ani.SetAniFinishedCallback(OnAniFinished);
    }

    /// <summary>
    /// Ends every animation of the group at once, without the finished callback.
    /// </summary>
    public void Stop()
    {
        m_actFinished = null;
        for (int i = 0; i < m_listAnis.Count; i++)
        {
            if (m_listAnis[i] != null)
            {
                m_listAnis[i].Stop();
            }
        }
        m_listAnis.Clear();
    }

    private void OnAniFinished(WaterfallAni ani)
    {
        m_listAnis.Remove(ani);
        m_nFinished++;
        if (m_nFinished >= m_nCount && m_actFinished != null)
        {
            Action<WaterfallAniGroup> callback = m_actFinished;
            m_actFinished = null;
            callback(this);
        }
    }
}
