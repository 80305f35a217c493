// Stand-in for the Unity engine: UnityEngine.UI.Text.
using System.Text.RegularExpressions;

namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        [SerializeField] protected string m_Text = string.Empty;
        internal Font m_font;
        private const int FontSize = 14;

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

        /// <summary>An estimate: half the font size (14) for each visible character (rich-text tags left out) of the longest line.</summary>
        public virtual float preferredWidth
        {
            get
            {
                string s = Regex.Replace(m_Text, "<[^>]*>", string.Empty);
                int nLongest = 0;
                foreach (string strLine in s.Split('\n'))
                {
                    nLongest = Mathf.Max(nLongest, strLine.Length);
                }
                return nLongest * FontSize * 0.5f;
            }
        }
    }
}
