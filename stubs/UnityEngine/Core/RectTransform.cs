// Stand-in for the Unity engine: RectTransform (anchors, pivot and size of a UI object).
using System;

namespace UnityEngine
{
    /// <summary>
    /// Layout is worked out on each read from the parent's rect, the anchors, the pivot and
    /// sizeDelta, and only localPosition is stored; a parent that is not a RectTransform counts as
    /// a zero rect.
    /// </summary>
    public class RectTransform : Transform
    {
        internal Vector2 m_vAnchorMin = new Vector2(0.5f, 0.5f);
        internal Vector2 m_vAnchorMax = new Vector2(0.5f, 0.5f);
        internal Vector2 m_vPivot = new Vector2(0.5f, 0.5f);
        internal Vector2 m_vSizeDelta = new Vector2(100f, 100f);

        private Rect ParentRect
        {
            get
            {
                RectTransform rtParent = m_parent as RectTransform;
                return (object)rtParent == null ? new Rect(0f, 0f, 0f, 0f) : rtParent.rect;
            }
        }

        /// <summary>Where in the parent the anchors put the pivot when anchoredPosition is zero.</summary>
        private Vector2 AnchorReference
        {
            get
            {
                Rect r = ParentRect;
                Vector2 vMin = r.position + Vector2.Scale(r.size, m_vAnchorMin);
                Vector2 vMax = r.position + Vector2.Scale(r.size, m_vAnchorMax);
                return new Vector2(Mathf.LerpUnclamped(vMin.x, vMax.x, m_vPivot.x), Mathf.LerpUnclamped(vMin.y, vMax.y, m_vPivot.y));
            }
        }

        public Vector2 anchoredPosition
        {
            get { return new Vector2(m_vLocalPosition.x, m_vLocalPosition.y) - AnchorReference; }
            set
            {
                Vector2 v = value + AnchorReference;
                m_vLocalPosition = new Vector3(v.x, v.y, m_vLocalPosition.z);
            }
        }

        public Vector3 anchoredPosition3D
        {
            get
            {
                Vector2 v = anchoredPosition;
                return new Vector3(v.x, v.y, m_vLocalPosition.z);
            }
            set
            {
                anchoredPosition = new Vector2(value.x, value.y);
                m_vLocalPosition.z = value.z;
            }
        }

        /// <summary>
        /// Unity keeps anchoredPosition and sizeDelta when the anchors or pivot change; these
        /// setters keep localPosition instead, so anchoredPosition shifts to match.
        /// </summary>
        public Vector2 anchorMin
        {
            get { return m_vAnchorMin; }
            set { m_vAnchorMin = value; }
        }

        public Vector2 anchorMax
        {
            get { return m_vAnchorMax; }
            set { m_vAnchorMax = value; }
        }

        public Vector2 pivot
        {
            get { return m_vPivot; }
            set { m_vPivot = value; }
        }

        public Vector2 sizeDelta
        {
            get { return m_vSizeDelta; }
            set { m_vSizeDelta = value; }
        }

        public Vector2 offsetMin
        {
            get { return anchoredPosition - Vector2.Scale(m_vSizeDelta, m_vPivot); }
            set
            {
                Vector2 vOffset = value - offsetMin;
                Vector2 vPos = anchoredPosition;
                m_vSizeDelta -= vOffset;
                anchoredPosition = vPos + Vector2.Scale(vOffset, Vector2.one - m_vPivot);
            }
        }

        public Vector2 offsetMax
        {
            get { return anchoredPosition + Vector2.Scale(m_vSizeDelta, Vector2.one - m_vPivot); }
            set
            {
                Vector2 vOffset = value - offsetMax;
                Vector2 vPos = anchoredPosition;
                m_vSizeDelta += vOffset;
                anchoredPosition = vPos + Vector2.Scale(vOffset, m_vPivot);
            }
        }

        /// <summary>The rectangle in local space: its size from the anchors and sizeDelta, placed by the pivot.</summary>
        public Rect rect
        {
            get
            {
                Rect r = ParentRect;
                Vector2 vSize = Vector2.Scale(r.size, m_vAnchorMax - m_vAnchorMin) + m_vSizeDelta;
                return new Rect(-Vector2.Scale(m_vPivot, vSize), vSize);
            }
        }

        /// <summary>Bottom left, top left, top right, bottom right, in world space.</summary>
        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            // A null array, or one shorter than four, throws here, where Unity logs an error and
            // returns.
            Rect r = rect;
            fourCornersArray[0] = TransformPoint(new Vector3(r.xMin, r.yMin, 0f));
            fourCornersArray[1] = TransformPoint(new Vector3(r.xMin, r.yMax, 0f));
            fourCornersArray[2] = TransformPoint(new Vector3(r.xMax, r.yMax, 0f));
            fourCornersArray[3] = TransformPoint(new Vector3(r.xMax, r.yMin, 0f));
        }

        internal override void CopyFrom(Transform other)
        {
            base.CopyFrom(other);
            RectTransform rt = other as RectTransform;
            if ((object)rt != null)
            {
                m_vAnchorMin = rt.m_vAnchorMin;
                m_vAnchorMax = rt.m_vAnchorMax;
                m_vPivot = rt.m_vPivot;
                m_vSizeDelta = rt.m_vSizeDelta;
            }
        }
    }
}
