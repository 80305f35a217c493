// Stand-in for the Unity engine: UnityEngine.UI.Slider.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    /// <summary>
    /// Keeps its value in a fixed 0..1 range, where Unity clamps to minValue..maxValue.
    /// </summary>
    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float>
        {
        }

        internal float m_fValue;
        internal SliderEvent m_onValueChanged = new SliderEvent();

        public SliderEvent onValueChanged
        {
            get { return m_onValueChanged; }
            set { m_onValueChanged = value; }
        }

        /// <summary>Clamped to 0..1; a change raises onValueChanged.</summary>
        public virtual float value
        {
            get { return m_fValue; }
            set
            {
                float f = Mathf.Clamp01(value);
                if (m_fValue == f)
                {
                    return;
                }
                m_fValue = f;
                m_onValueChanged.Invoke(f);
            }
        }
    }
}
