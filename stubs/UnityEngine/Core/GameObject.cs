// Stand-in for the Unity engine: GameObject.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        [NonSerialized] internal List<Component> m_listComponents = new List<Component>();
        [NonSerialized] internal Transform m_transform;
        [NonSerialized] internal bool m_bActiveSelf = true;
        [NonSerialized] internal bool m_bPrefab;
        [NonSerialized] internal bool m_bAsleep;
        [NonSerialized] private string m_strTag = "Untagged";

        public GameObject(string name) : this(name, null, false, true)
        {
        }

        /// <summary>Makes an object under a parent, or a scene root (bSceneRoot), or a detached root (prefabs, clones being built).</summary>
        internal GameObject(string name, Transform parent, bool bRect, bool bSceneRoot)
        {
            this.name = name;
            m_transform = bRect ? new RectTransform() : new Transform();
            m_transform.m_gameObject = this;
            m_listComponents.Add(m_transform);
            if ((object)parent != null)
            {
                m_transform.AttachTo(parent, -1);
            }
            else if (bSceneRoot)
            {
                World.AddRoot(this);
            }
        }

        public Transform transform { get { return m_transform; } }
        public GameObject gameObject { get { return this; } }

        public string tag
        {
            get { return m_strTag; }
            // Any string is kept as the tag in this stub, unlike Unity, which throws when the tag
            // is not defined in the project's tag list.
            set { m_strTag = value; }
        }

        public bool CompareTag(string tag) { return m_strTag == tag; }

        public bool activeSelf { get { return m_bActiveSelf; } }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = m_transform; (object)t != null; t = t.m_parent)
                {
                    if (!t.m_gameObject.m_bActiveSelf)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        /// <summary>In the scene (not part of a prefab) and woken by the host.</summary>
        internal bool IsLive
        {
            get
            {
                if (m_bDestroyed)
                {
                    return false;
                }
                for (Transform t = m_transform; (object)t != null; t = t.m_parent)
                {
                    GameObject go = t.m_gameObject;
                    if (go.m_bAsleep || go.m_bPrefab)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        /// <summary>Live and active in the hierarchy: its components get their life cycle.</summary>
        internal bool IsRunning { get { return IsLive && activeInHierarchy; } }

        public void SetActive(bool value)
        {
            if (m_bActiveSelf == value || m_bDestroyed)
            {
                return;
            }
            m_bActiveSelf = value;
            World.RefreshTree(this);
        }

        public Component AddComponent(Type componentType)
        {
            return World.AddComponent(this, componentType);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_listComponents)
            {
                if (type.IsInstanceOfType(c) && !c.m_bDestroyed)
                {
                    return c;
                }
            }
            return null;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component[] GetComponents(Type type)
        {
            List<Component> list = new List<Component>();
            foreach (Component c in m_listComponents)
            {
                if (type.IsInstanceOfType(c) && !c.m_bDestroyed)
                {
                    list.Add(c);
                }
            }
            return list.ToArray();
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            CollectComponents(list);
            return list.ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        /// <summary>Depth first, this object first; inactive objects only when asked.</summary>
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> list = new List<T>();
            CollectInChildren(list, includeInactive);
            return list.ToArray();
        }

        private void CollectInChildren<T>(List<T> list, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
            {
                return;
            }
            CollectComponents(list);
            foreach (Transform child in m_transform.m_listChildren)
            {
                child.m_gameObject.CollectInChildren(list, includeInactive);
            }
        }

        private void CollectComponents<T>(List<T> list)
        {
            foreach (Component c in m_listComponents)
            {
                if (c is T && !c.m_bDestroyed)
                {
                    list.Add((T)(object)c);
                }
            }
        }

        public T GetComponentInParent<T>()
        {
            return GetComponentInParent<T>(false);
        }

        public T GetComponentInParent<T>(bool includeInactive)
        {
            for (Transform t = m_transform; (object)t != null; t = t.m_parent)
            {
                GameObject go = t.m_gameObject;
                if (!includeInactive && !go.activeInHierarchy)
                {
                    continue;
                }
                Component c = go.GetComponent(typeof(T));
                if ((object)c != null)
                {
                    return (T)(object)c;
                }
            }
            return default(T);
        }

        public void SendMessage(string methodName, object value)
        {
            Messages.Send(this, methodName, value, true, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, SendMessageOptions options)
        {
            Messages.Send(this, methodName, null, false, options);
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            Messages.Send(this, methodName, value, true, options);
        }

        /// <summary>An active scene object by name, or by path "a/b" ("/a/b" from a root).</summary>
        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            bool bFromRoot = name[0] == '/';
            string strPath = bFromRoot ? name.Substring(1) : name;
            int nSlash = strPath.IndexOf('/');
            string strFirst = nSlash < 0 ? strPath : strPath.Substring(0, nSlash);
            foreach (GameObject go in World.SceneObjects())
            {
                if (go.name != strFirst || (bFromRoot && (object)go.m_transform.m_parent != null))
                {
                    continue;
                }
                Transform t = nSlash < 0 ? go.m_transform : go.m_transform.Find(strPath.Substring(nSlash + 1));
                if ((object)t != null && t.m_gameObject.activeInHierarchy)
                {
                    return t.m_gameObject;
                }
            }
            return null;
        }
    }
}
