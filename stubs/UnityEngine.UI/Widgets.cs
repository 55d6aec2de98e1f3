// Stand-in for Unity's UnityEngine.UI widgets Image, Text, Slider, Scrollbar (engine absent here): they keep their values; a scrollbar raises its change.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Image : MonoBehaviour
    {
        public Sprite sprite { get; set; }

        // Sprites carry no pixel size here, so the rect keeps its size.
        public void SetNativeSize()
        {
        }
    }

    public class Text : MonoBehaviour
    {
        public string text { get; set; } = string.Empty;
    }

    public class Slider : MonoBehaviour
    {
        float m_Value;

        float minValue { get; set; } = 0f;
        float maxValue { get; set; } = 1f;

        public float value
        {
            get { return m_Value; }
            set { m_Value = Mathf.Clamp(value, minValue, maxValue); }
        }
    }

    public class Scrollbar : MonoBehaviour
    {
        [System.Serializable]
        public class ScrollEvent : UnityEvent<float>
        {
        }

        float m_Value;

        public ScrollEvent onValueChanged { get; set; } = new ScrollEvent();

        // A change of value raises onValueChanged.
        public float value
        {
            get { return m_Value; }
            set
            {
                float v = Mathf.Clamp01(value);
                if (v != m_Value)
                {
                    m_Value = v;
                    onValueChanged.Invoke(v);
                }
            }
        }
    }
}
