// Stand-in for the Unity engine: Transform (the object tree and its local/world placement).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Keeps the tree as parent links plus ordered child lists, with root transforms listed in
    /// World. World position, rotation and scale are computed on every read by walking up the
    /// parents, so nothing is cached. Reparenting runs Detach, then AttachTo or AddRoot, and
    /// refreshes the scripts' life cycle only when the move changes whether the object runs.
    /// </summary>
    public class Transform : Component, IEnumerable
    {
        [NonSerialized] internal Transform m_parent;
        [NonSerialized] internal List<Transform> m_listChildren = new List<Transform>();
        internal Vector3 m_vLocalPosition = Vector3.zero;
        internal Quaternion m_qLocalRotation = Quaternion.identity;
        internal Vector3 m_vLocalScale = Vector3.one;

        public Vector3 localPosition
        {
            get { return m_vLocalPosition; }
            set { m_vLocalPosition = value; }
        }

        public Quaternion localRotation
        {
            get { return m_qLocalRotation; }
            set { m_qLocalRotation = Quaternion.Normalize(value); }
        }

        public Vector3 localScale
        {
            get { return m_vLocalScale; }
            set { m_vLocalScale = value; }
        }

        public Vector3 localEulerAngles
        {
            get { return m_qLocalRotation.eulerAngles; }
            set { m_qLocalRotation = Quaternion.Euler(value); }
        }

        public Vector3 position
        {
            get { return (object)m_parent == null ? m_vLocalPosition : m_parent.TransformPoint(m_vLocalPosition); }
            set { m_vLocalPosition = (object)m_parent == null ? value : m_parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return (object)m_parent == null ? m_qLocalRotation : m_parent.rotation * m_qLocalRotation; }
            set { localRotation = (object)m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        /// <summary>World scale as the product of the local scales (rotation skew ignored).</summary>
        public Vector3 lossyScale
        {
            get { return (object)m_parent == null ? m_vLocalScale : Vector3.Scale(m_parent.lossyScale, m_vLocalScale); }
        }

        public Vector3 forward { get { return rotation * Vector3.forward; } }

        public Vector3 TransformPoint(Vector3 position)
        {
            Vector3 v = m_vLocalPosition + m_qLocalRotation * Vector3.Scale(m_vLocalScale, position);
            return (object)m_parent == null ? v : m_parent.TransformPoint(v);
        }

        public Vector3 InverseTransformPoint(Vector3 position)
        {
            Vector3 v = (object)m_parent == null ? position : m_parent.InverseTransformPoint(position);
            v = Quaternion.Inverse(m_qLocalRotation) * (v - m_vLocalPosition);
            return new Vector3(SafeDivide(v.x, m_vLocalScale.x), SafeDivide(v.y, m_vLocalScale.y), SafeDivide(v.z, m_vLocalScale.z));
        }

        private static float SafeDivide(float a, float b)
        {
            return b == 0f ? 0f : a / b;
        }

        /// <summary>Moves along the object's own axes (Space.Self).</summary>
        public void Translate(Vector3 translation)
        {
            position = position + rotation * translation;
        }

        public void Translate(float x, float y, float z)
        {
            Translate(new Vector3(x, y, z));
        }

        /// <summary>Turns about the object's own axes (Space.Self).</summary>
        public void Rotate(Vector3 eulers)
        {
            localRotation = m_qLocalRotation * Quaternion.Euler(eulers);
        }

        public Transform parent
        {
            get { return m_parent; }
            set { SetParent(value, true); }
        }

        public int childCount { get { return m_listChildren.Count; } }

        public Transform GetChild(int index)
        {
            return m_listChildren[index];
        }

        /// <summary>A child (active or not) by name, or a descendant by path "a/b".</summary>
        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string strPart in n.Split('/'))
            {
                if (strPart.Length == 0)
                {
                    continue;
                }
                Transform found = null;
                foreach (Transform child in t.m_listChildren)
                {
                    if (child.m_gameObject.name == strPart)
                    {
                        found = child;
                        break;
                    }
                }
                if ((object)found == null)
                {
                    return null;
                }
                t = found;
            }
            return t;
        }

        public void SetParent(Transform parent)
        {
            SetParent(parent, true);
        }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if ((object)p == (object)m_parent)
            {
                return;
            }
            Vector3 vPos = position;
            Quaternion qRot = rotation;
            Vector3 vScale = lossyScale;
            bool bWasRunning = m_gameObject.IsRunning;
            Detach();
            if ((object)p == null)
            {
                World.AddRoot(m_gameObject);
            }
            else
            {
                AttachTo(p, -1);
            }
            if (worldPositionStays)
            {
                position = vPos;
                rotation = qRot;
                Vector3 vParentScale = (object)p == null ? Vector3.one : p.lossyScale;
                m_vLocalScale = new Vector3(SafeDivide(vScale.x, vParentScale.x), SafeDivide(vScale.y, vParentScale.y), SafeDivide(vScale.z, vParentScale.z));
            }
            if (bWasRunning != m_gameObject.IsRunning)
            {
                World.RefreshTree(m_gameObject);
            }
        }

        internal void Detach()
        {
            if ((object)m_parent != null)
            {
                Refs.Remove(m_parent.m_listChildren, this);
                m_parent = null;
            }
            else
            {
                World.RemoveRoot(m_gameObject);
            }
        }

        internal void AttachTo(Transform p, int index)
        {
            m_parent = p;
            if (index < 0 || index > p.m_listChildren.Count)
            {
                p.m_listChildren.Add(this);
            }
            else
            {
                p.m_listChildren.Insert(index, this);
            }
        }

        private List<Transform> Siblings()
        {
            return (object)m_parent != null ? m_parent.m_listChildren : World.RootTransforms();
        }

        public int GetSiblingIndex()
        {
            return Refs.IndexOf(Siblings(), this);
        }

        public void SetSiblingIndex(int index)
        {
            List<Transform> list = Siblings();
            Refs.Remove(list, this);
            list.Insert(Mathf.Clamp(index, 0, list.Count), this);
        }

        public void SetAsFirstSibling()
        {
            SetSiblingIndex(0);
        }

        public void SetAsLastSibling()
        {
            SetSiblingIndex(int.MaxValue);
        }

        /// <summary>
        /// This walks a copy of the children taken when the loop starts, so reparenting children
        /// inside a foreach does not skip or repeat any. Unity's enumerator reads the live child
        /// list by index.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            return m_listChildren.ToArray().GetEnumerator();
        }

        /// <summary>Copies the placement of another transform (used when a RectTransform takes this one's place).</summary>
        internal virtual void CopyFrom(Transform other)
        {
            m_vLocalPosition = other.m_vLocalPosition;
            m_qLocalRotation = other.m_qLocalRotation;
            m_vLocalScale = other.m_vLocalScale;
        }
    }
}
