// Stands in for Unity: UI Slider (value kept within minValue..maxValue; nothing is drawn).
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Slider : Selectable
    {
        public enum Direction
        {
            LeftToRight,
            RightToLeft
        }

        public class SliderEvent : UnityEvent<float>
        {
        }

        private float m_MinValue = 0f;
        private float m_MaxValue = 1f;
        private float m_Value;
        private Direction m_Direction = Direction.LeftToRight;
        private RectTransform m_FillRect;
        private RectTransform m_HandleRect;
        private SliderEvent m_OnValueChanged = new SliderEvent();

        public RectTransform fillRect { get => m_FillRect; set => m_FillRect = value; }
        public RectTransform handleRect { get => m_HandleRect; set => m_HandleRect = value; }
        public Direction direction { get => m_Direction; set => m_Direction = value; }
        public SliderEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }

        // Like Unity, changing the range re-clamps the value and fires onValueChanged if that moves it.
        public float minValue
        {
            get => m_MinValue;
            set { if (m_MinValue != value) { m_MinValue = value; Set(m_Value); } }
        }

        public float maxValue
        {
            get => m_MaxValue;
            set { if (m_MaxValue != value) { m_MaxValue = value; Set(m_Value); } }
        }

        public virtual float value
        {
            get => m_Value;
            set => Set(value);
        }

        public virtual void SetValueWithoutNotify(float input)
        {
            Set(input, false);
        }

        protected virtual void Set(float input, bool sendCallback = true)
        {
            // There is no wholeNumbers rounding, and fillRect and handleRect are never moved;
            // Unity's Slider rounds when wholeNumbers is set and updates both rects.
            float newValue = Mathf.Clamp(input, minValue, maxValue);
            if (m_Value == newValue)
            {
                return;
            }
            m_Value = newValue;
            if (sendCallback)
            {
                m_OnValueChanged.Invoke(newValue);
            }
        }
    }
}
