// Stand-in for the Unity engine: SendMessage by method name.
using System;
using System.Reflection;

namespace UnityEngine
{
    internal static class Messages
    {
        /// <summary>
        /// Calls the method on every script of the object that has it: with the value when one is given
        /// and the method takes one, else without; a one-parameter method called without a value gets its type's default.
        /// </summary>
        internal static void Send(GameObject go, string strMethod, object value, bool bHasValue, SendMessageOptions options)
        {
            if (!SendToObject(go, strMethod, value, bHasValue) && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + strMethod + " has no receiver!");
            }
        }

        private static bool SendToObject(GameObject go, string strMethod, object value, bool bHasValue)
        {
            if (Object.IsNull(go))
            {
                return false;
            }
            bool bReceived = false;
            foreach (Component c in go.m_listComponents.ToArray())
            {
                if (!(c is MonoBehaviour) || c.m_bDestroyed)
                {
                    continue;
                }
                MethodInfo mi1 = ScriptCalls.Find(c.GetType(), strMethod, 1);
                MethodInfo mi0 = ScriptCalls.Find(c.GetType(), strMethod, 0);
                if (mi1 != null && (bHasValue || mi0 == null))
                {
                    Type pt = mi1.GetParameters()[0].ParameterType;
                    object arg = bHasValue ? value : (pt.IsValueType ? Activator.CreateInstance(pt) : null);
                    if (arg == null || pt.IsInstanceOfType(arg))
                    {
                        ScriptCalls.Invoke(mi1, c, new object[] { arg });
                        bReceived = true;
                        continue;
                    }
                }
                if (mi0 != null)
                {
                    ScriptCalls.Invoke(mi0, c, null);
                    bReceived = true;
                }
            }
            return bReceived;
        }
    }
}
