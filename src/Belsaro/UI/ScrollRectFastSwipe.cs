/*
 * Turns a quick press-and-release drag into a fling on a ScrollRect attached to the same
 * GameObject. Pointer down records the first pointer's id, time and screen position. If that same
 * pointer lifts within maxDelay seconds, the screen delta is scaled by velocityMultiplier and
 * handed to a coroutine. At the end of the frame, the coroutine writes that value as the
 * ScrollRect's velocity, zeroing any axis the ScrollRect cannot scroll.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Belsaro.UI
{
    public class ScrollRectFastSwipe : UIBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        public float maxDelay = 0.1f;
        public float velocityMultiplier = 5f;

        private bool pointerDown = false;
        private float pointerDownTime;
        private int pointerDownId;
        private Vector2 pointerDownPosition;

        public virtual void OnPointerDown(PointerEventData eventData)
        {
            // Only the first pointer is tracked; other pointers pressed meanwhile are ignored
            // until it lifts.
            if (!pointerDown)
            {
                pointerDown = true;
                pointerDownId = eventData.pointerId;
                // realtimeSinceStartup ignores Time.timeScale, so the delay check still works when
                // time is slowed or paused.
                pointerDownTime = Time.realtimeSinceStartup;
                pointerDownPosition = eventData.position;
            }
        }

        public virtual void OnPointerUp(PointerEventData eventData)
        {
            if (pointerDown && pointerDownId == eventData.pointerId)
            {
                pointerDown = false;

                float deltaTime = Time.realtimeSinceStartup - pointerDownTime;

                // With maxDelay 0.1, a release after 0.08 s flings, but one after 0.15 s does
                // nothing.
                if (deltaTime <= maxDelay)
                {
                    Vector2 deltaPosition = eventData.position - pointerDownPosition;
                    // A 30-pixel upward move with multiplier 5 gives a velocity of (0, 150).
                    deltaPosition *= velocityMultiplier;
                    StartCoroutine(UpdateVelocity(deltaPosition));
                }
            }
        }

        protected virtual IEnumerator UpdateVelocity(Vector2 velocity)
        {
            // Resuming after the frame's updates makes this write land after the ScrollRect's own
            // per-frame processing.
            yield return new WaitForEndOfFrame();

            ScrollRect scrollRect = GetComponent<ScrollRect>();

            if (scrollRect != null)
            {
                if (!scrollRect.horizontal)
                    velocity.x = 0;

                if (!scrollRect.vertical)
                    velocity.y = 0;

                // With inertia off, the velocity is cleared on both axes.
                if (!scrollRect.inertia)
                    velocity = Vector2.zero;

                scrollRect.velocity = velocity;
            }
        }
    }
}
