// Stand-in for the Unity engine: finding and calling the scripts' messages (Awake, Update...) by name.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class ScriptCalls
    {
        private const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        private static readonly Dictionary<(Type, string, int), MethodInfo> s_dicCache = new Dictionary<(Type, string, int), MethodInfo>();

        /// <summary>The nearest method of that name (any access) with the given number of parameters, walking up the class chain.</summary>
        internal static MethodInfo Find(Type type, string strName, int nParams)
        {
            (Type, string, int) key = (type, strName, nParams);
            MethodInfo mi;
            if (s_dicCache.TryGetValue(key, out mi))
            {
                return mi;
            }
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(Flags))
                {
                    if (m.Name == strName && m.GetParameters().Length == nParams && !m.IsGenericMethodDefinition)
                    {
                        mi = m;
                        break;
                    }
                }
                if (mi != null)
                {
                    break;
                }
            }
            s_dicCache[key] = mi;
            return mi;
        }

        /// <summary>Calls a message with no argument if the object has one; exceptions are logged, as the engine does.</summary>
        internal static object Call(Object target, string strName)
        {
            MethodInfo mi = Find(target.GetType(), strName, 0);
            if (mi == null)
            {
                return null;
            }
            return Invoke(mi, target, null);
        }

        internal static bool Has(Object target, string strName)
        {
            return Find(target.GetType(), strName, 0) != null;
        }

        internal static object Invoke(MethodInfo mi, object target, object[] args)
        {
            try
            {
                return mi.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            return null;
        }

        internal static void Run(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }
}
