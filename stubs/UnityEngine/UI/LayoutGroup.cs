// Stand-in for the Unity engine: UnityEngine.UI layout groups (children placed in a row or column each frame).
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// When LayoutAll is called, each enabled group lays out its active children in a row or column
    /// from the top left, at each child's sizeDelta, separated by spacing. Unlike Unity, padding,
    /// child alignment and child size control are not applied.
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    public abstract class LayoutGroup : UIBehaviour
    {
        private static readonly List<LayoutGroup> s_listEnabled = new List<LayoutGroup>();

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

        /// <summary>Children in sibling order from the top left corner, along the axis at their own size.</summary>
        internal override void Layout()
        {
            int nAxis = IsVertical ? 1 : 0;
            float fPos = 0f;
            foreach (RectTransform child in LayoutChildren())
            {
                Vector2 vSize = child.sizeDelta;
                child.anchorMin = new Vector2(0f, 1f);
                child.anchorMax = new Vector2(0f, 1f);
                Vector2 vInset = Vector2.zero;
                vInset[nAxis] = fPos;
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
