// Stand-in for the Unity engine: UnityEngine.UI.Slider.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float>
        {
        }

        internal float m_fMinValue;
        internal float m_fMaxValue = 1f;
        internal bool m_bWholeNumbers;
        internal float m_fValue;
        internal SliderEvent m_onValueChanged = new SliderEvent();

        public SliderEvent onValueChanged
        {
            get { return m_onValueChanged; }
            set { m_onValueChanged = value; }
        }

        public float minValue
        {
            get { return m_fMinValue; }
            set { m_fMinValue = value; Set(m_fValue, true); }
        }

        public float maxValue
        {
            get { return m_fMaxValue; }
            set { m_fMaxValue = value; Set(m_fValue, true); }
        }

        public bool wholeNumbers
        {
            get { return m_bWholeNumbers; }
            set { m_bWholeNumbers = value; Set(m_fValue, true); }
        }

        public virtual float value
        {
            get { return m_bWholeNumbers ? Mathf.Round(m_fValue) : m_fValue; }
            set { Set(value, true); }
        }

        /// <summary>Clamped to the range (rounded for whole numbers); a change raises onValueChanged.</summary>
        private void Set(float input, bool bSendCallback)
        {
            float f = Mathf.Clamp(input, Mathf.Min(m_fMinValue, m_fMaxValue), Mathf.Max(m_fMinValue, m_fMaxValue));
            if (m_bWholeNumbers)
            {
                f = Mathf.Round(f);
            }
            if (m_fValue == f)
            {
                return;
            }
            m_fValue = f;
            if (bSendCallback)
            {
                m_onValueChanged.Invoke(f);
            }
        }
    }
}
