// Stand-in for the Unity engine: UnityEngine.Object (null semantics, Destroy, Instantiate).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Gives Unity's null rules through m_bDestroyed: a destroyed object equals null and any other
    /// destroyed object, and converts to false. Ids come from a static counter and serve as hash
    /// codes.
    /// </summary>
    public class Object
    {
        private static int s_nNextId;

        [NonSerialized] internal bool m_bDestroyed;
        [NonSerialized] private int m_nId = ++s_nNextId;
        [NonSerialized] private string m_strName = string.Empty;

        public string name
        {
            get { return GetName(); }
            set { SetName(value); }
        }

        internal virtual string GetName() { return m_strName; }
        internal virtual void SetName(string value) { m_strName = value ?? string.Empty; }

        /// <summary>A copy of an asset (not a GameObject or Component) with its own identity.</summary>
        internal Object CloneAsset()
        {
            Object obj = (Object)MemberwiseClone();
            obj.m_nId = ++s_nNextId;
            obj.m_strName = m_strName + "(Clone)";
            return obj;
        }

        internal static bool IsNull(Object obj)
        {
            return (object)obj == null || obj.m_bDestroyed;
        }

        public static implicit operator bool(Object exists)
        {
            return !IsNull(exists);
        }

        public static bool operator ==(Object x, Object y)
        {
            bool bXNull = IsNull(x);
            bool bYNull = IsNull(y);
            if (bXNull || bYNull)
            {
                return bXNull && bYNull;
            }
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !(x == y);
        }

        public override bool Equals(object other)
        {
            Object obj = other as Object;
            if (other != null && (object)obj == null)
            {
                return false;
            }
            return this == obj;
        }

        public override int GetHashCode() { return m_nId; }

        public override string ToString()
        {
            return IsNull(this) ? "null" : name + " (" + GetType().FullName + ")";
        }

        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        /// <summary>Destroys at the end of this frame, or once t seconds of scaled time have passed.</summary>
        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj))
            {
                return;
            }
            World.ScheduleDestroy(obj, t);
        }

        public static void DestroyImmediate(Object obj)
        {
            if (IsNull(obj))
            {
                return;
            }
            World.DestroyNow(obj);
        }

        /// <summary>The one scene is never unloaded, so every object already lasts.</summary>
        public static void DontDestroyOnLoad(Object target)
        {
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Cloner.Clone(original, null, false);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Cloner.Clone(original, parent, false);
        }

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            return (T)Cloner.Clone(original, parent, worldPositionStays);
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            T[] found = FindObjectsOfType<T>();
            return found.Length > 0 ? found[0] : null;
        }

        /// <summary>The objects of type T (game objects or components) on active scene objects, in hierarchy order.</summary>
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> list = new List<T>();
            foreach (GameObject go in World.SceneObjects())
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                if (go is T)
                {
                    list.Add(go as T);
                }
                foreach (Component c in go.m_listComponents)
                {
                    if (c is T && !c.m_bDestroyed)
                    {
                        list.Add(c as T);
                    }
                }
            }
            return list.ToArray();
        }
    }
}
