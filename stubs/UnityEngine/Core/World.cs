// Stand-in for the Unity engine: the scene (roots, live scripts), the life cycle and destruction.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Holds the scene's root transforms, the awoken scripts and the pending destroys, and drives
    /// the life cycle from them: Wake gives Awake then OnEnable, RunStarts and RunFrameMessage call
    /// Start and the per-frame messages, and ProcessDestroys runs due Destroy requests. A zero
    /// delay is stored as negative infinity, so it is due at the next ProcessDestroys whatever the
    /// clock reads.
    /// </summary>
    internal static class World
    {
        private sealed class PendingDestroy
        {
            internal Object m_obj;
            internal float m_fDue;
        }

        private static List<Transform> s_listRoots = new List<Transform>();
        private static List<MonoBehaviour> s_listScripts = new List<MonoBehaviour>();
        private static List<PendingDestroy> s_listDestroys = new List<PendingDestroy>();

        internal static void Reset()
        {
            foreach (Transform t in s_listRoots.ToArray())
            {
                DestroyNow(t.m_gameObject);
            }
            s_listRoots = new List<Transform>();
            s_listScripts = new List<MonoBehaviour>();
            s_listDestroys = new List<PendingDestroy>();
        }

        internal static void AddRoot(GameObject go)
        {
            if (!go.m_bPrefab)
            {
                s_listRoots.Add(go.m_transform);
            }
        }

        internal static void RemoveRoot(GameObject go)
        {
            Refs.Remove(s_listRoots, go.m_transform);
        }

        internal static List<Transform> RootTransforms()
        {
            return s_listRoots;
        }

        /// <summary>Every scene object (not prefabs), depth first, in hierarchy order.</summary>
        internal static List<GameObject> SceneObjects()
        {
            List<GameObject> list = new List<GameObject>();
            foreach (Transform t in s_listRoots)
            {
                Collect(t, list);
            }
            return list;
        }

        private static void Collect(Transform t, List<GameObject> list)
        {
            if (t.m_bDestroyed)
            {
                return;
            }
            list.Add(t.m_gameObject);
            foreach (Transform child in t.m_listChildren)
            {
                Collect(child, list);
            }
        }

        internal static Component AddComponent(GameObject go, Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type == typeof(RectTransform) && !(go.m_transform is RectTransform))
                {
                    ReplaceTransform(go, new RectTransform());
                }
                return go.m_transform;
            }
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if ((object)go.GetComponent(req.m_Type0) == null)
                {
                    AddComponent(go, req.m_Type0);
                }
            }
            Component c = (Component)Activator.CreateInstance(type, true);
            c.m_gameObject = go;
            go.m_listComponents.Add(c);
            Behaviour b = c as Behaviour;
            if (b != null && go.IsRunning)
            {
                Wake(b);
            }
            return c;
        }

        /// <summary>A RectTransform takes the place of the plain Transform in the tree.</summary>
        internal static void ReplaceTransform(GameObject go, Transform tNew)
        {
            Transform tOld = go.m_transform;
            tNew.m_gameObject = go;
            tNew.CopyFrom(tOld);
            tNew.m_parent = tOld.m_parent;
            List<Transform> siblings = (object)tOld.m_parent != null ? tOld.m_parent.m_listChildren : s_listRoots;
            int nIndex = Refs.IndexOf(siblings, tOld);
            if (nIndex >= 0)
            {
                siblings[nIndex] = tNew;
            }
            foreach (Transform child in tOld.m_listChildren)
            {
                child.m_parent = tNew;
                tNew.m_listChildren.Add(child);
            }
            go.m_listComponents[Refs.IndexOf(go.m_listComponents, (Component)tOld)] = tNew;
            go.m_transform = tNew;
            tOld.m_bDestroyed = true;
        }

        /// <summary>Awake once, then OnEnable, when a script's object runs (live and active).</summary>
        internal static void Wake(Behaviour b)
        {
            if (b.m_bDestroyed || !b.m_gameObject.IsRunning)
            {
                return;
            }
            if (!b.m_bAwoken)
            {
                b.m_bAwoken = true;
                MonoBehaviour mb = b as MonoBehaviour;
                if (mb != null)
                {
                    s_listScripts.Add(mb);
                    ScriptCalls.Call(mb, "Awake");
                }
            }
            if (b.m_bEnabled && !b.m_bEnableCalled && !b.m_bDestroyed && b.m_gameObject.IsRunning)
            {
                b.m_bEnableCalled = true;
                b.EngineOnEnable();
                ScriptCalls.Call(b, "OnEnable");
            }
        }

        private static void Disable(Behaviour b)
        {
            if (!b.m_bEnableCalled)
            {
                return;
            }
            b.m_bEnableCalled = false;
            ScriptCalls.Call(b, "OnDisable");
            b.EngineOnDisable();
        }

        internal static void RefreshBehaviour(Behaviour b)
        {
            if (b.m_gameObject.IsRunning && b.m_bEnabled)
            {
                Wake(b);
            }
            else
            {
                Disable(b);
            }
        }

        /// <summary>After an object's active or live state changed: wakes or disables its tree.</summary>
        internal static void RefreshTree(GameObject go)
        {
            bool bRunning = go.IsRunning;
            foreach (Component c in go.m_listComponents.ToArray())
            {
                Behaviour b = c as Behaviour;
                if (b == null || b.m_bDestroyed)
                {
                    continue;
                }
                if (bRunning)
                {
                    Wake(b);
                }
                else
                {
                    Disable(b);
                    if (b is MonoBehaviour && !go.activeInHierarchy)
                    {
                        Coroutines.StopAll((MonoBehaviour)b);
                    }
                }
            }
            foreach (Transform child in go.m_transform.m_listChildren.ToArray())
            {
                if (!child.m_bDestroyed && (object)child.m_parent == (object)go.m_transform)
                {
                    RefreshTree(child.m_gameObject);
                }
            }
        }

        internal static void ScheduleDestroy(Object obj, float fDelay)
        {
            PendingDestroy p = new PendingDestroy();
            p.m_obj = obj;
            p.m_fDue = fDelay <= 0f ? float.NegativeInfinity : Time.time + fDelay;
            s_listDestroys.Add(p);
        }

        /// <summary>Destroys what Destroy asked for and is due (end of frame, or its delay passed).</summary>
        internal static void ProcessDestroys()
        {
            List<PendingDestroy> listDue = s_listDestroys.FindAll(p => p.m_fDue <= Time.time);
            s_listDestroys.RemoveAll(p => p.m_fDue <= Time.time);
            foreach (PendingDestroy p in listDue)
            {
                if (!Object.IsNull(p.m_obj))
                {
                    DestroyNow(p.m_obj);
                }
            }
        }

        internal static void DestroyNow(Object obj)
        {
            GameObject go = obj as GameObject;
            Component c = obj as Component;
            if (go != null)
            {
                DisableTree(go);
                DestroyTree(go);
                go.m_transform.Detach();
            }
            else if (c is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            }
            else if (c != null)
            {
                Behaviour b = c as Behaviour;
                if (b != null)
                {
                    Disable(b);
                }
                DestroyComponent(c);
                Refs.Remove(c.m_gameObject.m_listComponents, c);
            }
            else
            {
                obj.m_bDestroyed = true;
            }
        }

        private static void DisableTree(GameObject go)
        {
            foreach (Component c in go.m_listComponents.ToArray())
            {
                if (c is Behaviour)
                {
                    Disable((Behaviour)c);
                }
            }
            foreach (Transform child in go.m_transform.m_listChildren.ToArray())
            {
                DisableTree(child.m_gameObject);
            }
        }

        private static void DestroyTree(GameObject go)
        {
            if (go.m_bDestroyed)
            {
                return;
            }
            foreach (Component c in go.m_listComponents.ToArray())
            {
                DestroyComponent(c);
            }
            go.m_bDestroyed = true;
            foreach (Transform child in go.m_transform.m_listChildren.ToArray())
            {
                DestroyTree(child.m_gameObject);
            }
        }

        private static void DestroyComponent(Component c)
        {
            if (c.m_bDestroyed)
            {
                return;
            }
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null && mb.m_bAwoken)
            {
                ScriptCalls.Call(mb, "OnDestroy");
            }
            c.m_bDestroyed = true;
            if (mb != null)
            {
                Refs.Remove(s_listScripts, mb);
                Coroutines.StopAll(mb);
                Invokes.Cancel(mb, null);
            }
        }

        /// <summary>Start (once, before its first Update) for the enabled scripts of running objects.</summary>
        internal static void RunStarts()
        {
            foreach (MonoBehaviour mb in s_listScripts.ToArray())
            {
                if (mb.m_bStarted || mb.m_bDestroyed || !mb.m_bEnabled || !mb.m_gameObject.IsRunning)
                {
                    continue;
                }
                mb.m_bStarted = true;
                IEnumerator routine = ScriptCalls.Call(mb, "Start") as IEnumerator;
                if (routine != null)
                {
                    mb.StartCoroutine(routine);
                }
            }
        }

        /// <summary>Calls a per-frame message (Update, LateUpdate) on the started, enabled scripts of running objects.</summary>
        internal static void RunFrameMessage(string strMethod)
        {
            foreach (MonoBehaviour mb in s_listScripts.ToArray())
            {
                if (!mb.m_bStarted || mb.m_bDestroyed || !mb.m_bEnabled || !mb.m_gameObject.IsRunning)
                {
                    continue;
                }
                ScriptCalls.Call(mb, strMethod);
            }
        }

        /// <summary>Sends an application message (OnApplicationPause, OnApplicationQuit...) to the scripts of running objects.</summary>
        internal static void SendToAll(string strMethod, object[] args)
        {
            foreach (MonoBehaviour mb in s_listScripts.ToArray())
            {
                if (mb.m_bDestroyed || !mb.m_gameObject.IsRunning)
                {
                    continue;
                }
                System.Reflection.MethodInfo mi = ScriptCalls.Find(mb.GetType(), strMethod, args == null ? 0 : args.Length);
                if (mi != null)
                {
                    ScriptCalls.Invoke(mi, mb, args);
                }
            }
        }
    }
}
