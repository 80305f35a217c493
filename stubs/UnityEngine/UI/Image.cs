// Stand-in for the Unity engine: UnityEngine.UI.Image.
namespace UnityEngine.UI
{
    public class Image : MaskableGraphic
    {
        public enum Type
        {
            Simple = 0,
            Sliced = 1,
            Tiled = 2,
            Filled = 3
        }

        public enum FillMethod
        {
            Horizontal = 0,
            Vertical = 1,
            Radial90 = 2,
            Radial180 = 3,
            Radial360 = 4
        }

        internal Sprite m_sprite;
        internal Sprite m_overrideSprite;
        internal Type m_type = Type.Simple;
        internal float m_fFillAmount = 1f;
        internal FillMethod m_fillMethod = FillMethod.Radial360;
        internal bool m_bPreserveAspect;

        public Sprite sprite
        {
            get { return m_sprite; }
            set { m_sprite = value; }
        }

        public Sprite overrideSprite
        {
            get { return m_overrideSprite ?? m_sprite; }
            set { m_overrideSprite = value; }
        }

        public Type type
        {
            get { return m_type; }
            set { m_type = value; }
        }

        public float fillAmount
        {
            get { return m_fFillAmount; }
            set { m_fFillAmount = Mathf.Clamp01(value); }
        }

        public FillMethod fillMethod
        {
            get { return m_fillMethod; }
            set { m_fillMethod = value; }
        }

        public bool preserveAspect
        {
            get { return m_bPreserveAspect; }
            set { m_bPreserveAspect = value; }
        }

        /// <summary>Sizes the rect to the sprite's pixel size.</summary>
        public void SetNativeSize()
        {
            Sprite s = overrideSprite;
            RectTransform rt = rectTransform;
            if (s != null && rt != null)
            {
                rt.anchorMax = rt.anchorMin;
                rt.sizeDelta = s.rect.size;
            }
        }
    }
}
