// Stand-in for part of the Unity engine: the UI components (UnityEngine.UI) as plain state holders,
// the drag-event interfaces (UnityEngine.EventSystems) and the UnityEngine.Events namespace.
// Nothing is drawn; the start reads the state and calls the handlers.
using UnityEngine.EventSystems;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
    }

    public interface IEventSystemHandler
    {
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

    public class BaseEventData
    {
    }

    public class PointerEventData : BaseEventData
    {
    }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        public Color color { get; set; } = Color.white;
        public Material material { get; set; }

        public RectTransform rectTransform
        {
            get { return (RectTransform)transform; }
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Text : MaskableGraphic
    {
        public string text { get; set; } = "";
        public int fontSize { get; set; } = 14;
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite { get; set; }
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable
    {
    }

    public class Toggle : Selectable
    {
        // On by default, as a new Unity toggle is.
        public bool isOn { get; set; } = true;
    }

    public class InputField : Selectable
    {
        public string text { get; set; } = "";
    }

    public class ScrollRect : UIBehaviour
    {
        public float horizontalNormalizedPosition { get; set; }
    }
}

namespace UnityEngine.Events
{
    // Only the namespace is imported by the game (ImageSupport); nothing in it is used.
    internal static class EventsNamespace
    {
    }
}
