// Stand-in for the Unity engine: asset types (nothing is drawn or played; they carry names and data).
using System.Text;

namespace UnityEngine
{
    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public sealed class Sprite : Object
    {
        [System.NonSerialized] private Texture2D m_texture;
        [System.NonSerialized] private Rect m_rect;

        public Texture2D texture { get { return m_texture; } }
        public Rect rect { get { return m_rect; } }

        /// <summary>
        /// The pivot argument is dropped; Unity keeps it as the sprite's pivot, in pixels.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            Sprite s = new Sprite();
            s.m_texture = texture;
            s.m_rect = rect;
            s.name = texture == null ? string.Empty : texture.name;
            return s;
        }
    }

    public sealed class Font : Object
    {
    }

    public sealed class AudioClip : Object
    {
        public float length { get; internal set; }
    }

    public class Material : Object
    {
        public Color color { get; set; } = Color.white;
        public Texture mainTexture { get; set; }
    }

    public class TextAsset : Object
    {
        [System.NonSerialized] private byte[] m_arrBytes;

        public TextAsset(string text)
        {
            m_arrBytes = Encoding.UTF8.GetBytes(text ?? string.Empty);
        }

        internal TextAsset(byte[] bytes)
        {
            m_arrBytes = bytes;
        }

        public string text { get { return Encoding.UTF8.GetString(m_arrBytes); } }
        public byte[] bytes { get { return m_arrBytes; } }

        public override string ToString() { return text; }
    }
}
