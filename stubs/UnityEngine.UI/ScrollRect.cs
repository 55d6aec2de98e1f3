// Stand-in for Unity's UnityEngine.UI.ScrollRect (engine absent here): content moves by drags and inertia, clamped to its bounds; a linked horizontal scrollbar follows.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public class ScrollRectEvent : UnityEvent<Vector2>
        {
        }

        Vector2 m_Normalized;
        Vector2 m_PrevNormalized;
        bool m_Dragging;

        public RectTransform content { get; set; }
        public bool horizontal { get; set; } = true;
        public bool vertical { get; set; } = true;
        public bool inertia { get; set; } = true;
        /// <summary>
        /// Private here, while Unity's decelerationRate is public; the 0.135 default matches
        /// Unity's.
        /// </summary>
        float decelerationRate { get; set; } = 0.135f;
        public Vector2 velocity { get; set; }
        public ScrollRectEvent onValueChanged { get; set; } = new ScrollRectEvent();
        // Linked scrollbar: its value follows the horizontal normalized position.
        public Scrollbar horizontalScrollbar { get; set; }

        // 0 is the left (bottom) end and 1 the right (top) end. While the content is larger than the view,
        // the position follows the content's anchoredPosition; otherwise the value set is kept.
        Vector2 normalizedPosition
        {
            // Private and getter-only, unlike Unity's public, settable normalizedPosition.
            get { return new Vector2(GetNormalized(0), GetNormalized(1)); }
        }

        public float horizontalNormalizedPosition
        {
            get { return GetNormalized(0); }
            set { SetNormalized(0, value); }
        }

        public float verticalNormalizedPosition
        {
            get { return GetNormalized(1); }
            set { SetNormalized(1, value); }
        }

        // Content size minus view size, per axis.
        Vector2 ScrollRange()
        {
            RectTransform view = transform as RectTransform;
            Vector2 viewSize = view != null ? view.sizeDelta : Vector2.zero;
            return content != null ? content.sizeDelta - viewSize : Vector2.zero;
        }

        float GetNormalized(int axis)
        {
            Vector2 range = ScrollRange();
            if (axis == 0 && range.x > 0f)
            {
                return -content.anchoredPosition.x / range.x;
            }
            if (axis == 1 && range.y > 0f)
            {
                return 1f - content.anchoredPosition.y / range.y;
            }
            return axis == 0 ? m_Normalized.x : m_Normalized.y;
        }

        void SetNormalized(int axis, float value)
        {
            if (axis == 0)
            {
                m_Normalized.x = value;
            }
            else
            {
                m_Normalized.y = value;
            }
            Vector2 range = ScrollRange();
            if (content != null && (axis == 0 ? range.x : range.y) > 0f)
            {
                Vector2 pos = content.anchoredPosition;
                if (axis == 0)
                {
                    pos.x = -value * range.x;
                }
                else
                {
                    pos.y = (1f - value) * range.y;
                }
                content.anchoredPosition = pos;
            }
            RaiseIfMoved();
        }

        void RaiseIfMoved()
        {
            Vector2 now = normalizedPosition;
            if (now != m_PrevNormalized)
            {
                m_PrevNormalized = now;
                if (horizontalScrollbar != null)
                {
                    horizontalScrollbar.value = now.x;
                }
                onValueChanged.Invoke(now);
            }
        }

        // Moves the content by a drag or inertia step, kept inside its bounds; a blocked axis loses its velocity.
        void MoveContent(Vector2 delta)
        {
            // This always clamps hard, as Unity's Clamped movement type does. Unity's default
            // Elastic type lets the content overshoot and spring back, which this stub never does.
            Vector2 range = ScrollRange();
            if (content == null)
            {
                return;
            }
            Vector2 pos = content.anchoredPosition;
            Vector2 vel = velocity;
            if (horizontal && range.x > 0f)
            {
                pos.x += delta.x;
                if (pos.x < -range.x || pos.x > 0f)
                {
                    pos.x = Mathf.Clamp(pos.x, -range.x, 0f);
                    vel.x = 0f;
                }
            }
            if (vertical && range.y > 0f)
            {
                pos.y += delta.y;
                if (pos.y < 0f || pos.y > range.y)
                {
                    pos.y = Mathf.Clamp(pos.y, 0f, range.y);
                    vel.y = 0f;
                }
            }
            content.anchoredPosition = pos;
            velocity = vel;
            RaiseIfMoved();
        }

        // As Unity's: only the left button drags.
        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left)
            {
                m_Dragging = true;
                velocity = Vector2.zero;
            }
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !m_Dragging)
            {
                return;
            }
            float dt = Time.unscaledDeltaTime;
            // Unity works out drag velocity in LateUpdate from the content's actual movement,
            // smoothed over frames. Here it comes straight from the pointer delta and is set even
            // when inertia is off.
            velocity = dt > 0f ? eventData.delta / dt : Vector2.zero;
            MoveContent(eventData.delta);
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left)
            {
                m_Dragging = false;
            }
        }

        // After a release the content glides on, its velocity decaying by decelerationRate per second.
        protected virtual void LateUpdate()
        {
            if (!m_Dragging && velocity != Vector2.zero)
            {
                float dt = Time.unscaledDeltaTime;
                velocity = inertia ? velocity * Mathf.Pow(decelerationRate, dt) : Vector2.zero;
                if (velocity.magnitude < 1f)
                {
                    velocity = Vector2.zero;
                }
                MoveContent(velocity * dt);
            }
            RaiseIfMoved();
        }
    }
}
