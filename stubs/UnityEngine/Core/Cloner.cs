// Stand-in for the Unity engine: Instantiate, cloning a whole object tree with its serialized fields.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    internal static class Cloner
    {
        internal static Object Clone(Object original, Transform parent, bool bWorldSpace)
        {
            if (Object.IsNull(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject goOrig = original as GameObject;
            if ((object)goOrig == null && original is Component)
            {
                goOrig = ((Component)original).m_gameObject;
            }
            if ((object)goOrig == null)
            {
                return original.CloneAsset();
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            List<Component> listOrig = new List<Component>();
            GameObject goClone = CloneTree(goOrig, map, listOrig);
            goClone.name = goOrig.name + "(Clone)";
            foreach (Component c in listOrig)
            {
                Serialization.CopyComponent(c, (Component)map[c], map);
            }
            Transform tOrig = goOrig.m_transform;
            Transform tClone = goClone.m_transform;
            if ((object)parent != null)
            {
                tClone.AttachTo(parent, -1);
            }
            else
            {
                World.AddRoot(goClone);
            }
            if ((object)parent == null || bWorldSpace)
            {
                tClone.position = tOrig.position;
                tClone.rotation = tOrig.rotation;
            }
            if (goClone.IsRunning)
            {
                World.RefreshTree(goClone);
            }
            return map[original];
        }

        /// <summary>New objects and components of the same kinds, before any field is copied.</summary>
        private static GameObject CloneTree(GameObject goOrig, Dictionary<Object, Object> map, List<Component> listOrig)
        {
            GameObject g = new GameObject(goOrig.name, null, goOrig.m_transform is RectTransform, false);
            g.m_bActiveSelf = goOrig.m_bActiveSelf;
            g.tag = goOrig.tag;
            g.m_transform.CopyFrom(goOrig.m_transform);
            map[goOrig] = g;
            map[goOrig.m_transform] = g.m_transform;
            foreach (Component c in goOrig.m_listComponents)
            {
                if (c is Transform || c.m_bDestroyed)
                {
                    continue;
                }
                Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
                cc.m_gameObject = g;
                g.m_listComponents.Add(cc);
                map[c] = cc;
                listOrig.Add(c);
            }
            foreach (Transform child in goOrig.m_transform.m_listChildren)
            {
                GameObject gc = CloneTree(child.m_gameObject, map, listOrig);
                gc.m_transform.AttachTo(g.m_transform, -1);
            }
            return g;
        }
    }
}
