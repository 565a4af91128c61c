// Stand-in for UnityEngine.EventSystems: EventSystem.current, the event data and the pointer
// handler interfaces, and EventTrigger. Nothing raycasts the screen: the player and the tests
// call the handlers directly.
namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }

    public partial class EventSystem : UIBehaviour
    {
        // No scene holds an event system, so there is never a current one.
        public static EventSystem current
        {
            get { return null; }
        }
    }

    public partial class PointerEventData
    {
        public enum InputButton
        {
            Left = 0
        }

        public PointerEventData(EventSystem eventSystem)
        {
        }

        public InputButton button { get; set; }
    }

    // Its handlers do nothing here; subclasses override them.
    public partial class EventTrigger : MonoBehaviour, IPointerDownHandler,
        IPointerUpHandler, IPointerClickHandler
    {
        public virtual void OnPointerDown(PointerEventData eventData) { }
        public virtual void OnPointerUp(PointerEventData eventData) { }
        public virtual void OnPointerClick(PointerEventData eventData) { }
    }
}
