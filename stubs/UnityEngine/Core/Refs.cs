// Stand-in for the Unity engine: list lookups by reference (Object's == treats all destroyed objects as equal).
using System.Collections.Generic;

namespace UnityEngine
{
    internal static class Refs
    {
        internal static int IndexOf<T>(List<T> list, T item) where T : class
        {
            for (int i = 0; i < list.Count; i++)
            {
                if (ReferenceEquals(list[i], item))
                {
                    return i;
                }
            }
            return -1;
        }

        internal static bool Remove<T>(List<T> list, T item) where T : class
        {
            int i = IndexOf(list, item);
            if (i >= 0)
            {
                list.RemoveAt(i);
            }
            return i >= 0;
        }
    }
}
