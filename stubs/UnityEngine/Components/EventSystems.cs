/*
 * Stand-ins for Unity's PointerEventData and EventTrigger (UnityEngine.EventSystems). There is
 * no event system: the host calls a trigger's handlers itself with the pointer data it makes.
 */
namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        /// <summary>
        /// The stand-in's entry for the host: pointer data to pass to a handler.
        /// </summary>
        public PointerEventData()
        {
        }

        // How far the pointer moved since the last event, in screen pixels.
        public Vector2 delta { get; set; }
    }

    public class EventTrigger : MonoBehaviour
    {
        protected EventTrigger()
        {
        }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
        }

        public virtual void OnPointerDown(PointerEventData eventData)
        {
        }

        public virtual void OnPointerUp(PointerEventData eventData)
        {
        }
    }
}
