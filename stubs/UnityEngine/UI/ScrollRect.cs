// Stand-in for the Unity engine: UnityEngine.UI.ScrollRect (content moved inside its viewport; no inertia).
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2>
        {
        }

        public RectTransform content;
        public RectTransform viewport;
        public bool horizontal = true;
        public bool vertical = true;
        internal ScrollRectEvent m_onValueChanged = new ScrollRectEvent();

        public ScrollRectEvent onValueChanged
        {
            get { return m_onValueChanged; }
            set { m_onValueChanged = value; }
        }

        public Vector2 velocity { get; set; }

        public void StopMovement()
        {
            velocity = Vector2.zero;
        }

        private RectTransform ViewRect { get { return viewport != null ? viewport : transform as RectTransform; } }

        /// <summary>The content's rect in the view's space (the content is a child of the view).</summary>
        private Rect ContentInView()
        {
            Rect r = content.rect;
            Vector3 vPos = content.localPosition;
            Vector3 vScale = content.localScale;
            return new Rect(vPos.x + r.x * vScale.x, vPos.y + r.y * vScale.y, r.width * vScale.x, r.height * vScale.y);
        }

        private float GetNormalized(int axis)
        {
            if (content == null)
            {
                return 0f;
            }
            Rect view = ViewRect.rect;
            Rect c = ContentInView();
            float fHidden = c.size[axis] - view.size[axis];
            if (fHidden <= 0f || Mathf.Approximately(fHidden, 0f))
            {
                return view.min[axis] > c.min[axis] ? 1f : 0f;
            }
            return (view.min[axis] - c.min[axis]) / fHidden;
        }

        private void SetNormalized(float value, int axis)
        {
            if (content == null)
            {
                return;
            }
            Rect view = ViewRect.rect;
            Rect c = ContentInView();
            float fHidden = c.size[axis] - view.size[axis];
            float fMin = view.min[axis] - value * fHidden;
            Vector3 vPos = content.localPosition;
            float fNew = vPos[axis] + fMin - c.min[axis];
            if (Mathf.Abs(vPos[axis] - fNew) > 0.01f)
            {
                vPos[axis] = fNew;
                content.localPosition = vPos;
                velocity = Vector2.zero;
                m_onValueChanged.Invoke(normalizedPosition);
            }
        }

        public float horizontalNormalizedPosition
        {
            get { return GetNormalized(0); }
            set { SetNormalized(value, 0); }
        }

        public float verticalNormalizedPosition
        {
            get { return GetNormalized(1); }
            set { SetNormalized(value, 1); }
        }

        public Vector2 normalizedPosition
        {
            get { return new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition); }
            set
            {
                SetNormalized(value.x, 0);
                SetNormalized(value.y, 1);
            }
        }
    }
}
