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

        internal Sprite m_sprite;
        internal Type m_type = Type.Simple;
        internal float m_fFillAmount = 1f;

        public Sprite sprite
        {
            get { return m_sprite; }
            set { m_sprite = value; }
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

        /// <summary>Sizes the rect to the sprite's pixel size.</summary>
        public void SetNativeSize()
        {
            Sprite s = m_sprite;
            RectTransform rt = rectTransform;
            if (s != null && rt != null)
            {
                rt.anchorMax = rt.anchorMin;
                // The sprite's raw pixel size is used; Unity scales it by the canvas's reference
                // pixels per unit over the sprite's pixels per unit.
                rt.sizeDelta = s.rect.size;
            }
        }
    }
}
