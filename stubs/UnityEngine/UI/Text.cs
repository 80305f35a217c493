// Stand-in for the Unity engine: UnityEngine.UI.Text.
using System.Text.RegularExpressions;

namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        [SerializeField] protected string m_Text = string.Empty;
        internal Font m_font;
        internal int m_nFontSize = 14;
        internal TextAnchor m_alignment = TextAnchor.UpperLeft;
        internal bool m_bRichText = true;

        public virtual string text
        {
            get { return m_Text; }
            set { m_Text = value ?? string.Empty; }
        }

        public Font font
        {
            get { return m_font; }
            set { m_font = value; }
        }

        public int fontSize
        {
            get { return m_nFontSize; }
            set { m_nFontSize = value; }
        }

        public TextAnchor alignment
        {
            get { return m_alignment; }
            set { m_alignment = value; }
        }

        public bool supportRichText
        {
            get { return m_bRichText; }
            set { m_bRichText = value; }
        }

        /// <summary>An estimate: half the font size for each visible character of the longest line.</summary>
        public virtual float preferredWidth
        {
            get
            {
                string s = m_bRichText ? Regex.Replace(m_Text, "<[^>]*>", string.Empty) : m_Text;
                int nLongest = 0;
                foreach (string strLine in s.Split('\n'))
                {
                    nLongest = Mathf.Max(nLongest, strLine.Length);
                }
                return nLongest * m_nFontSize * 0.5f;
            }
        }

        public virtual float preferredHeight
        {
            get { return m_Text.Split('\n').Length * m_nFontSize * 1.15f; }
        }
    }
}
