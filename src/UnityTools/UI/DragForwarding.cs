/*
 * Lets a nested ScrollRect pass drags along one axis to the nearest ScrollRect above it. Start
 * finds both scroll views. OnBeginDrag decides from the first movement delta whether this gesture
 * is forwarded, and that flag then steers OnDrag and OnEndDrag until the next drag begins. With no
 * direction chosen, nothing is forwarded.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityTools.UI
{
    public class DragForwarding : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerDownHandler
    {
        public ScrollDirection forwardDirection;

        private ScrollRect me;
        private ScrollRect parent;
        private bool forwarding = false;

        public void OnBeginDrag(PointerEventData eventData)
        {
            // Forwarding needs strictly more motion along the chosen axis; a tie such as delta
            // (3,3) stays with this ScrollRect.
            if (forwardDirection == ScrollDirection.Vertical)
            {
                if (Mathf.Abs(eventData.delta.x) < Mathf.Abs(eventData.delta.y))   // scroll down or up
                {
                    forwarding = true;
                }
                else
                {
                    forwarding = false;
                }
            }
            else if (forwardDirection == ScrollDirection.Horizontal)
            {
                if (Mathf.Abs(eventData.delta.y) < Mathf.Abs(eventData.delta.x))   // scroll left or right
                {
                    forwarding = true;
                }
                else
                {
                    forwarding = false;
                }
            }
            else
            {
                forwarding = false;
            }

            if (forwarding)
            {
                if (me != null)
                {
                    // Disabling this ScrollRect keeps it from scrolling along with the parent for
                    // the rest of the gesture; OnEndDrag enables it again.
                    me.enabled = false;
                }

                if (parent != null)
                {
                    ExecuteEvents.beginDragHandler(parent, eventData);
                }
            }
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (forwarding)
            {
                if (me != null)
                {
                    // Each step sends this ScrollRect an end-drag so it lets go of the gesture,
                    // while the parent receives the actual movement.
                    ExecuteEvents.endDragHandler(me, eventData);
                }

                if (parent != null)
                {
                    ExecuteEvents.dragHandler(parent, eventData);
                }
            }
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            if (forwarding)
            {
                if (me != null)
                {
                    // Re-enabled before its end-drag so it is back in service for the next
                    // gesture.
                    me.enabled = true;

                    ExecuteEvents.endDragHandler(me, eventData);
                }

                if (parent != null)
                {
                    ExecuteEvents.endDragHandler(parent, eventData);
                }
            }
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            if (parent != null)
            {
                // A new touch halts any inertia the parent still has, whether or not this drag
                // ends up forwarded.
                parent.StopMovement();
            }
        }

        private void Start()
        {
            this.me = GetComponent<ScrollRect>();
            // The search starts at transform.parent, so it skips this object's own ScrollRect,
            // which GetComponentInParent would otherwise return first.
            this.parent = transform.parent.GetComponentInParent<ScrollRect>();
        }
    }
}
