// Stand-in for the Unity engine: UnityEngine.Events (UnityEvent with runtime and persistent listeners).
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>A listener wired in a prefab (target object and method name); Instantiate copies it, pointing at the clone.</summary>
    [Serializable]
    internal sealed class PersistentCall
    {
        internal Object m_target;
        internal string m_strMethod;
        internal object m_argument;
    }

    public abstract class UnityEventBase
    {
        internal List<PersistentCall> m_listPersistent = new List<PersistentCall>();

        internal void AddPersistent(Object target, string strMethod, object argument)
        {
            PersistentCall call = new PersistentCall();
            call.m_target = target;
            call.m_strMethod = strMethod;
            call.m_argument = argument;
            m_listPersistent.Add(call);
        }

        /// <summary>Calls the persistent listeners: with their own argument, else the event's, else none.</summary>
        protected void InvokePersistent(object[] dynamicArgs)
        {
            foreach (PersistentCall call in m_listPersistent.ToArray())
            {
                if (!call.m_target)
                {
                    continue;
                }
                object[] args = call.m_argument != null ? new object[] { call.m_argument } : dynamicArgs;
                MethodInfo mi = ScriptCalls.Find(call.m_target.GetType(), call.m_strMethod, args.Length);
                if (mi == null && args.Length > 0)
                {
                    args = new object[0];
                    mi = ScriptCalls.Find(call.m_target.GetType(), call.m_strMethod, 0);
                }
                if (mi == null)
                {
                    continue;
                }
                try
                {
                    mi.Invoke(call.m_target, args);
                }
                catch (TargetInvocationException e)
                {
                    ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                }
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        [NonSerialized] private List<UnityAction> m_listCalls = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            m_listCalls.Add(call);
        }

        public void RemoveListener(UnityAction call)
        {
            m_listCalls.Remove(call);
        }

        /// <summary>Removes the listeners added by code; the persistent ones stay, as in the engine.</summary>
        public void RemoveAllListeners()
        {
            m_listCalls.Clear();
        }

        public void Invoke()
        {
            InvokePersistent(new object[0]);
            foreach (UnityAction call in m_listCalls.ToArray())
            {
                call();
            }
        }
    }

    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        [NonSerialized] private List<UnityAction<T0>> m_listCalls = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call)
        {
            m_listCalls.Add(call);
        }

        public void RemoveListener(UnityAction<T0> call)
        {
            m_listCalls.Remove(call);
        }

        public void RemoveAllListeners()
        {
            m_listCalls.Clear();
        }

        public void Invoke(T0 arg0)
        {
            InvokePersistent(new object[] { arg0 });
            foreach (UnityAction<T0> call in m_listCalls.ToArray())
            {
                call(arg0);
            }
        }
    }
}
