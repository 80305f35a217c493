// Stand-in for the Unity engine: UnityEngine.UI.RawImage.
namespace UnityEngine.UI
{
    public class RawImage : MaskableGraphic
    {
        internal Texture m_texture;
        internal Rect m_uvRect = new Rect(0f, 0f, 1f, 1f);

        public Texture texture
        {
            get { return m_texture; }
            set { m_texture = value; }
        }

        public Rect uvRect
        {
            get { return m_uvRect; }
            set { m_uvRect = value; }
        }
    }
}
