// Stand-in for the Unity engine: Invoke / InvokeRepeating by method name, in scaled time.
using System.Collections.Generic;

namespace UnityEngine
{
    internal static class Invokes
    {
        private sealed class Entry
        {
            internal MonoBehaviour m_owner;
            internal string m_strMethod;
            internal float m_fDue;
            internal float m_fRate;
        }

        private static List<Entry> s_list = new List<Entry>();

        internal static void Reset()
        {
            s_list = new List<Entry>();
        }

        internal static void Add(MonoBehaviour owner, string strMethod, float fTime, float fRate)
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
            e.m_fRate = fRate;
            s_list.Add(e);
        }

        internal static void Cancel(MonoBehaviour owner, string strMethod)
        {
            s_list.RemoveAll(e => (object)e.m_owner == (object)owner && (strMethod == null || e.m_strMethod == strMethod));
        }

        internal static bool IsInvoking(MonoBehaviour owner, string strMethod)
        {
            return s_list.Exists(e => (object)e.m_owner == (object)owner && (strMethod == null || e.m_strMethod == strMethod));
        }

        /// <summary>Calls what is due, earliest first; a repeating call is moved on by its rate.</summary>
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
                if (Object.IsNull(e.m_owner))
                {
                    s_list.Remove(e);
                    continue;
                }
                if (e.m_fRate > 0f)
                {
                    e.m_fDue += e.m_fRate;
                }
                else
                {
                    s_list.Remove(e);
                }
                ScriptCalls.Call(e.m_owner, e.m_strMethod);
            }
        }
    }
}
