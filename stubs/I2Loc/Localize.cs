// Stand-in for I2 Localization (I2.Loc): the component that shows its term's translation on the Text beside it.
using UnityEngine;
using UnityEngine.UI;

namespace I2.Loc
{
    public class Localize : MonoBehaviour
    {
        // Like I2, a label is localized once for the language (English here) when it is first
        // enabled, so a text that a script sets later is not overwritten when it is shown again.
        private bool m_bLocalized;

        /// <summary>No term is set on the labels, so the label's own text is the term.</summary>
        void OnEnable()
        {
            Text text = GetComponent<Text>();
            if (m_bLocalized || text == null)
            {
                return;
            }
            m_bLocalized = true;
            // An unknown term leaves the label as it is.
            string strTranslation = ScriptLocalization.Get(text.text);
            if (!string.IsNullOrEmpty(strTranslation))
            {
                text.text = strTranslation;
            }
        }
    }
}
