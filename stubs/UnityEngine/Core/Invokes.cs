// Stand-in for the Unity engine: Invoke by method name, in scaled time.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Pending Invoke calls sit in one static list with due times in Time.time; Tick runs the due
    /// ones earliest first, skipping any cancelled meanwhile or whose owner died.
    /// </summary>
    internal static class Invokes
    {
        private sealed class Entry
        {
            internal MonoBehaviour m_owner;
            internal string m_strMethod;
            internal float m_fDue;
        }

        private static List<Entry> s_list = new List<Entry>();

        internal static void Reset()
        {
            s_list = new List<Entry>();
        }

        internal static void Add(MonoBehaviour owner, string strMethod, float fTime)
        {
            if (!ScriptCalls.Has(owner, strMethod))
            {
                Debug.LogError("Trying to Invoke method: " + owner.GetType().Name + "." + strMethod + " couldn't be called.");
                return;
            }
            Entry e = new Entry();
            e.m_owner = owner;
            e.m_strMethod = strMethod;
            e.m_fDue = Time.time + fTime;
            s_list.Add(e);
        }

        internal static void Cancel(MonoBehaviour owner, string strMethod)
        {
            s_list.RemoveAll(e => (object)e.m_owner == (object)owner && (strMethod == null || e.m_strMethod == strMethod));
        }

        /// <summary>Calls what is due, earliest first.</summary>
        internal static void Tick()
        {
            List<Entry> listDue = s_list.FindAll(e => e.m_fDue <= Time.time);
            listDue.Sort((a, b) => a.m_fDue.CompareTo(b.m_fDue));
            foreach (Entry e in listDue)
            {
                if (!s_list.Contains(e))
                {
                    continue;
                }
                s_list.Remove(e);
                if (!Object.IsNull(e.m_owner))
                {
                    ScriptCalls.Call(e.m_owner, e.m_strMethod);
                }
            }
        }
    }
}
