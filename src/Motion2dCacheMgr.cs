using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pool of copies of Prefab (the card limit), each given a Motion2d, for the cards of the
/// waterfall win animation. Purge destroys every copy.
/// </summary>
public class Motion2dCacheMgr
{
    private static Motion2dCacheMgr m_instance;

    private Transform m_tfParent;
    private List<Motion2d> m_listAll = new List<Motion2d>();
    private List<Motion2d> m_listFree = new List<Motion2d>();

    public static Motion2dCacheMgr Instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = new Motion2dCacheMgr();
            }
            return m_instance;
        }
    }

    public GameObject Prefab { get; set; }

    /// <summary>
    /// Makes sure count copies exist, inactive, under parent.
    /// </summary>
    public void Prepare(int count, Transform parent)
    {
        m_tfParent = parent;
        while (m_listAll.Count < count)
        {
            m_listFree.Add(Create());
        }
    }

    /// <summary>
    /// An active copy, made when none is free.
    /// </summary>
    public Motion2d Get()
    {
        Motion2d motion;
        if (m_listFree.Count > 0)
        {
            motion = m_listFree[m_listFree.Count - 1];
            m_listFree.RemoveAt(m_listFree.Count - 1);
        }
        else
        {
            motion = Create();
        }
        motion.gameObject.SetActive(true);
        return motion;
    }

    public void Release(Motion2d motion)
    {
        if (motion != null && !m_listFree.Contains(motion))
        {
            motion.gameObject.SetActive(false);
            m_listFree.Add(motion);
        }
    }

    public static void Purge()
    {
        if (m_instance == null)
        {
            return;
        }
        for (int i = 0; i < m_instance.m_listAll.Count; i++)
        {
            if (m_instance.m_listAll[i] != null)
            {
                Object.Destroy(m_instance.m_listAll[i].gameObject);
            }
        }
        m_instance = null;
    }

    private Motion2d Create()
    {
        GameObject go = Object.Instantiate(Prefab, m_tfParent);
        go.SetActive(false);
        Motion2d motion = go.AddComponent<Motion2d>();
        m_listAll.Add(motion);
        return motion;
    }
}
