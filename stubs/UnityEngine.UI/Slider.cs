// Stand-in for UnityEngine.UI.Slider (Unity UI): holds its value; a new value fires onValueChanged (not when set without notify).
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

        [SerializeField] protected float m_Value;

        [SerializeField] private SliderEvent m_OnValueChanged = new SliderEvent();

        public SliderEvent onValueChanged
        {
            get { return m_OnValueChanged; }
        }

        public virtual float value
        {
            get { return m_Value; }
            set
            {
                if (m_Value == value)
                {
                    return;
                }
                // Stored unclamped, as in SetValueWithoutNotify; Unity clamps to
                // minValue..maxValue, 0 to 1 by default.
                m_Value = value;
                m_OnValueChanged.Invoke(value);
            }
        }

        public void SetValueWithoutNotify(float input)
        {
            m_Value = input;
        }
    }
}
