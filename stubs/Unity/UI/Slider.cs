// Stand-in for Unity's UGUI Slider (Unity engine, not available here).
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Slider : Selectable
    {
        private UnityEvent<float> m_OnValueChanged = new UnityEvent<float>();
        private float m_MinValue;
        private float m_MaxValue = 1f;
        private bool m_WholeNumbers;
        private float m_Value;

        public UnityEvent<float> onValueChanged
        {
            get { return m_OnValueChanged; }
        }

        public float minValue
        {
            get { return m_MinValue; }
            set
            {
                m_MinValue = value;
                this.value = m_Value;
            }
        }

        public float maxValue
        {
            get { return m_MaxValue; }
            set
            {
                m_MaxValue = value;
                this.value = m_Value;
            }
        }

        public bool wholeNumbers
        {
            get { return m_WholeNumbers; }
            set
            {
                m_WholeNumbers = value;
                this.value = m_Value;
            }
        }

        // On a placeholder object the slider stands for one set up in the prefab, whose range the code
        // does not know: no upper bound, so a value the code sets is kept.
        internal override void OnPlaceholderAdd()
        {
            m_MaxValue = float.MaxValue;
        }

        // Kept within minValue..maxValue (rounded with wholeNumbers); a change fires onValueChanged.
        public float value
        {
            get { return m_Value; }
            set
            {
                float v = Mathf.Clamp(value, m_MinValue, m_MaxValue);
                if (m_WholeNumbers)
                {
                    v = (float)Math.Round(v);
                }
                if (m_Value == v)
                {
                    return;
                }
                m_Value = v;
                m_OnValueChanged.Invoke(v);
            }
        }
    }
}
