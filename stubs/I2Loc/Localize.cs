// Stand-in for I2 Localization (I2.Loc): the component that shows its term's translation on the Text beside it.
using UnityEngine;
using UnityEngine.UI;

namespace I2.Loc
{
    public class Localize : MonoBehaviour
    {
        [SerializeField] private string mTerm;

        // Like I2, a label is localized once for the language (English here) when it is first
        // enabled, so a text that a script sets later is not overwritten when it is shown again.
        private bool m_bLocalized;

        /// <summary>The term shown; when none is set, the label's own text is taken as the term.</summary>
        public string Term
        {
            get { return mTerm; }
            set
            {
                mTerm = value;
                if (isActiveAndEnabled)
                {
                    OnLocalize();
                }
            }
        }

        void OnEnable()
        {
            if (!m_bLocalized)
            {
                OnLocalize();
            }
        }

        private void OnLocalize()
        {
            Text text = GetComponent<Text>();
            if (text == null)
            {
                return;
            }
            m_bLocalized = true;
            if (string.IsNullOrEmpty(mTerm))
            {
                mTerm = text.text;
            }
            // An unknown term leaves the label as it is.
            string strTranslation = ScriptLocalization.Get(mTerm);
            if (!string.IsNullOrEmpty(strTranslation))
            {
                text.text = strTranslation;
            }
        }
    }
}
