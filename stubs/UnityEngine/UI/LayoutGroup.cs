// Stand-in for the Unity engine: UnityEngine.UI layout groups (children placed in a row or column each frame).
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class LayoutGroup : UIBehaviour
    {
        private static readonly List<LayoutGroup> s_listEnabled = new List<LayoutGroup>();

        internal RectOffset m_padding = new RectOffset();
        internal TextAnchor m_childAlignment = TextAnchor.UpperLeft;

        public RectOffset padding
        {
            get { return m_padding; }
            set { m_padding = value; }
        }

        public TextAnchor childAlignment
        {
            get { return m_childAlignment; }
            set { m_childAlignment = value; }
        }

        protected RectTransform rectTransform { get { return transform as RectTransform; } }

        internal override void EngineOnEnable()
        {
            s_listEnabled.Add(this);
        }

        internal override void EngineOnDisable()
        {
            Refs.Remove(s_listEnabled, this);
        }

        /// <summary>Places the children of every enabled layout group (as the engine does before drawing).</summary>
        internal static void LayoutAll()
        {
            foreach (LayoutGroup group in s_listEnabled.ToArray())
            {
                if (!group.m_bDestroyed && group.isActiveAndEnabled)
                {
                    group.Layout();
                }
            }
        }

        protected List<RectTransform> LayoutChildren()
        {
            List<RectTransform> list = new List<RectTransform>();
            foreach (Transform child in transform)
            {
                RectTransform rt = child as RectTransform;
                if (rt != null && rt.gameObject.activeInHierarchy)
                {
                    list.Add(rt);
                }
            }
            return list;
        }

        internal abstract void Layout();
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        internal float m_fSpacing;

        public float spacing
        {
            get { return m_fSpacing; }
            set { m_fSpacing = value; }
        }

        internal abstract bool IsVertical { get; }

        /// <summary>Children in sibling order along the axis at their own size; childAlignment places the block along the axis and each child across it.</summary>
        internal override void Layout()
        {
            Rect r = rectTransform.rect;
            int nAxis = IsVertical ? 1 : 0;
            int nAcross = 1 - nAxis;
            int nAlongAlign = IsVertical ? (int)m_childAlignment / 3 : (int)m_childAlignment % 3;
            int nAlign = IsVertical ? (int)m_childAlignment % 3 : (int)m_childAlignment / 3;
            List<RectTransform> listChildren = LayoutChildren();
            float fTotal = 0f;
            foreach (RectTransform child in listChildren)
            {
                fTotal += child.sizeDelta[nAxis];
            }
            fTotal += m_fSpacing * Mathf.Max(0, listChildren.Count - 1);
            float fAlongSpace = IsVertical ? r.height - m_padding.vertical : r.width - m_padding.horizontal;
            float fPos = (IsVertical ? m_padding.top : m_padding.left) + (fAlongSpace - fTotal) * nAlongAlign * 0.5f;
            float fAcrossStart = IsVertical ? m_padding.left : m_padding.top;
            float fAcrossSpace = IsVertical ? r.width - m_padding.horizontal : r.height - m_padding.vertical;
            foreach (RectTransform child in listChildren)
            {
                Vector2 vSize = child.sizeDelta;
                child.anchorMin = new Vector2(0f, 1f);
                child.anchorMax = new Vector2(0f, 1f);
                float fAcross = fAcrossStart + (fAcrossSpace - vSize[nAcross]) * nAlign * 0.5f;
                Vector2 vInset = Vector2.zero;
                vInset[nAxis] = fPos;
                vInset[nAcross] = fAcross;
                child.anchoredPosition = new Vector2(vInset.x + vSize.x * child.pivot.x, -(vInset.y + vSize.y * (1f - child.pivot.y)));
                fPos += vSize[nAxis] + m_fSpacing;
            }
        }
    }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        internal override bool IsVertical { get { return true; } }
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        internal override bool IsVertical { get { return false; } }
    }
}
