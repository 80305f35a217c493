using System;
using System.Collections.Generic;
using System.Globalization;

namespace Ixberex
{
    /// <summary>
    /// The game's message bus. Messages are keyed by the int value of their enum member, so the
    /// message enums never share a value.
    /// </summary>
    public class EventSystem : TSingleton<EventSystem>
    {
        private Dictionary<int, List<OnEvent>> m_dicHandlers = new Dictionary<int, List<OnEvent>>();

        /// <summary>
        /// Returns false when the handler was already registered for this key.
        /// </summary>
        public bool Register<T>(T key, OnEvent fn) where T : IConvertible
        {
            int nKey = key.ToInt32(CultureInfo.InvariantCulture);
            List<OnEvent> listHandlers;
            if (!m_dicHandlers.TryGetValue(nKey, out listHandlers))
            {
                listHandlers = new List<OnEvent>();
                m_dicHandlers.Add(nKey, listHandlers);
            }
            if (listHandlers.Contains(fn))
            {
                return false;
            }
            listHandlers.Add(fn);
            return true;
        }

        public bool UnRegister<T>(T key, OnEvent fn) where T : IConvertible
        {
            List<OnEvent> listHandlers;
            if (!m_dicHandlers.TryGetValue(key.ToInt32(CultureInfo.InvariantCulture), out listHandlers))
            {
                return false;
            }
            return listHandlers.Remove(fn);
        }

        /// <summary>
        /// Calls every handler registered for key, in registration order. A handler removed by
        /// an earlier one during the same send is not called.
        /// </summary>
        public void Send<T>(T key, params object[] param) where T : IConvertible
        {
            int nKey = key.ToInt32(CultureInfo.InvariantCulture);
            List<OnEvent> listHandlers;
            if (!m_dicHandlers.TryGetValue(nKey, out listHandlers) || listHandlers.Count == 0)
            {
                return;
            }
            if (param == null)
            {
                param = new object[0];
            }
            OnEvent[] handlers = listHandlers.ToArray();
            for (int i = 0; i < handlers.Length; i++)
            {
                if (listHandlers.Contains(handlers[i]))
                {
                    handlers[i](nKey, param);
                }
            }
        }
    }
}
