// Stand-in for the Unity engine: Color.
namespace UnityEngine
{
    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public Color(float r, float g, float b)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = 1f;
        }

        public static Color white { get { return new Color(1f, 1f, 1f, 1f); } }
        public static Color black { get { return new Color(0f, 0f, 0f, 1f); } }
        public static Color gray { get { return new Color(0.5f, 0.5f, 0.5f, 1f); } }
        public static Color red { get { return new Color(1f, 0f, 0f, 1f); } }

        public static Color operator *(Color a, float d) { return new Color(a.r * d, a.g * d, a.b * d, a.a * d); }

        public static bool operator ==(Color a, Color b)
        {
            return Mathf.Abs(a.r - b.r) < 1E-05f && Mathf.Abs(a.g - b.g) < 1E-05f
                && Mathf.Abs(a.b - b.b) < 1E-05f && Mathf.Abs(a.a - b.a) < 1E-05f;
        }

        public static bool operator !=(Color a, Color b) { return !(a == b); }

        /// <summary>
        /// Equals here goes through the tolerant == above, so colors that differ by under 1E-05 per
        /// channel count as equal; Unity's Color.Equals compares each channel exactly.
        /// </summary>
        public override bool Equals(object other)
        {
            return other is Color && this == (Color)other;
        }

        public override int GetHashCode() { return r.GetHashCode() ^ (g.GetHashCode() << 2) ^ (b.GetHashCode() >> 2) ^ (a.GetHashCode() >> 1); }

        public override string ToString()
        {
            return string.Format(System.Globalization.CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
        }
    }
}
