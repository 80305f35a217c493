// Stand-in for the Unity engine: UnityEngine.UI.InputField (the host types into it).
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    /// <summary>
    /// Stores text cut to characterLimit and raises onValueChanged only when the stored string
    /// changes. Setting the limit applies it again to the current text, and null text becomes
    /// empty.
    /// </summary>
    public class InputField : Selectable
    {
        [Serializable]
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        [Serializable]
        public class SubmitEvent : UnityEvent<string>
        {
        }

        internal string m_strText = string.Empty;
        internal int m_nCharacterLimit;
        internal OnChangeEvent m_onValueChanged = new OnChangeEvent();
        internal SubmitEvent m_onEndEdit = new SubmitEvent();

        public OnChangeEvent onValueChanged
        {
            get { return m_onValueChanged; }
            set { m_onValueChanged = value; }
        }

        public SubmitEvent onEndEdit
        {
            get { return m_onEndEdit; }
            set { m_onEndEdit = value; }
        }

        /// <summary>0 means no limit; a shorter limit cuts the text.</summary>
        public int characterLimit
        {
            get { return m_nCharacterLimit; }
            set
            {
                m_nCharacterLimit = Math.Max(0, value);
                text = m_strText;
            }
        }

        /// <summary>Cut to the limit; a change raises onValueChanged.</summary>
        public string text
        {
            get { return m_strText; }
            set
            {
                string s = value ?? string.Empty;
                if (m_nCharacterLimit > 0 && s.Length > m_nCharacterLimit)
                {
                    s = s.Substring(0, m_nCharacterLimit);
                }
                if (s == m_strText)
                {
                    return;
                }
                m_strText = s;
                m_onValueChanged.Invoke(s);
            }
        }
    }
}
