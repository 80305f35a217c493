// Stand-in for the Unity engine: UnityEngine.UI.RawImage.
namespace UnityEngine.UI
{
    public class RawImage : MaskableGraphic
    {
        internal Texture m_texture;

        public Texture texture
        {
            get { return m_texture; }
            set { m_texture = value; }
        }
    }
}
