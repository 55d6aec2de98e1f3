// Stand-in for Unity's UnityEngine.EventSystems pointer data and handler interfaces (engine absent here): the host calls the handlers as the EventSystem would.
namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        /// <summary>
        /// Unlike Unity's enum, which also has Right = 1, this one has only Left and Middle.
        /// </summary>
        public enum InputButton
        {
            Left = 0,
            Middle = 2
        }

        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public Vector2 pressPosition { get; set; }
        public InputButton button { get; set; }
        public bool dragging { get; set; }
        public Camera pressEventCamera { get; set; }
    }

    public interface IEventSystemHandler
    {
    }

    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler : IEventSystemHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IBeginDragHandler : IEventSystemHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }

    public interface IDragHandler : IEventSystemHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public interface IEndDragHandler : IEventSystemHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }
}
