/*
 * Detects tap, multi-tap and tap-and-hold gestures on the object and sends OnTap, OnMultiTap and
 * OnTapAndHold through the Unity message call chosen by propagationType. The private touch
 * handlers can be reached by Unity's SendMessage family. A touch down starts a candidate tap.
 * Finger movement, summed in world units at the object's depth, cancels it once it reaches
 * tapRadius. Update times the hold while the finger is down and, after release, drops an
 * unfinished multi-tap sequence once multiTapInterval passes.
 */
using UnityEngine;

namespace UnityTools.TouchControls
{
    public class Tappable : MonoBehaviour
    {
        /// <summary>
        /// Compared against a world-space distance, not pixels.
        /// </summary>
        public float tapRadius = 5.0f;
        public bool tap = true;
        public bool multiTap;
        public int multiTapCount = 2;
        public float multiTapInterval = 0.2f;
        public bool tapAndHold;
        public float tapAndHoldTime = 1.0f;
        public PropagationType propagationType;

        private bool touchDown;
        private Vector3 touchMoveDelta;
        private float tapAndHoldTimeCounter;
        private int multiTapCounter;
        private float multiTapTimeCounter;
        private Touch lastTouch;

        private void Update()
        {
            if (touchDown == true)
            {
                // Counts even when tapAndHold is off; the hold event only fires when it is on.
                tapAndHoldTimeCounter += Time.deltaTime;
                if (tapAndHold == true && tapAndHoldTimeCounter >= tapAndHoldTime)
                {
                    // Clearing touchDown here means the later release sends no OnTap or multi-tap.
                    touchDown = false;

                    Debug.Log("OnTapAndHold");
                    PropagateMessage("OnTapAndHold", lastTouch, SendMessageOptions.DontRequireReceiver);
                }
            }
            else
            {
                if (multiTapCounter > 0)
                {
                    // The interval is measured only while the finger is up, starting at each
                    // release. With count 2 and interval 0.2, releases 0.15 s apart fire
                    // OnMultiTap; after 0.2 s the counter resets, so the next release counts as
                    // the first tap.
                    multiTapTimeCounter += Time.deltaTime;
                    if (multiTapTimeCounter >= multiTapInterval)
                    {
                        multiTapTimeCounter = 0.0f;
                        multiTapCounter = 0;
                    }
                }
            }
        }

        private Camera GetCamera()
        {
            Touchable touchable = gameObject.GetComponent<Touchable>();
            if (touchable != null) { return touchable.GetCamera(); }
            return Camera.main;
        }

        private void OnTouchDown(Touch touch)
        {
            if (touchDown == false)
            {
                lastTouch = touch;
                touchDown = true;
                touchMoveDelta = Vector2.zero;
                tapAndHoldTimeCounter = 0.0f;
            }
        }

        private void OnTouchUp(Touch touch)
        {
            if (touchDown == true)
            {
                touchDown = false;

                if (tap == true)
                {
                    Debug.Log("OnTap");
                    // Sent on every accepted release, including the one that completes a
                    // multi-tap, so both messages can fire together.
                    PropagateMessage("OnTap", touch, SendMessageOptions.DontRequireReceiver);
                }

                if (multiTap == true)
                {
                    multiTapCounter++;
                    multiTapTimeCounter = 0.0f;
                    if (multiTapCounter == multiTapCount)
                    {
                        multiTapCounter = 0;

                        Debug.Log("OnMultiTap");
                        PropagateMessage("OnMultiTap", touch, SendMessageOptions.DontRequireReceiver);
                    }
                }
            }
        }

        private void OnTouchCanceled(Touch touch)
        {
            CancelTouch();
        }

        private void OnTouchMoved(Touch touch)
        {
            if (touchDown == true)
            {
                lastTouch = touch;
                Camera camera = GetCamera();
                // Converting both the current and the previous screen point at the object's depth
                // turns the pixel delta into a world distance at the object. The delta is summed
                // as a vector, so moving back and forth cancels out.
                float depth = camera.WorldToScreenPoint(transform.position).z;
                touchMoveDelta += camera.ScreenToWorldPoint(new Vector3(touch.position.x, touch.position.y, depth)) - camera.ScreenToWorldPoint(new Vector3(touch.position.x - touch.deltaPosition.x, touch.position.y - touch.deltaPosition.y, depth));
                float magnitude = touchMoveDelta.magnitude;
                if (magnitude >= tapRadius)
                {
                    // Canceling also discards any multi-tap progress.
                    CancelTouch();
                }
            }
        }

        private void CancelTouch()
        {
            touchDown = false;
            multiTapTimeCounter = 0.0f;
            multiTapCounter = 0;
        }

        private void PropagateMessage(string methodName, object value, SendMessageOptions options)
        {
            switch (propagationType)
            {
                case PropagationType.SendMessage:
                    gameObject.SendMessage(methodName, value, options);
                    break;

                case PropagationType.BroadcastMessage:
                    gameObject.BroadcastMessage(methodName, value, options);
                    break;

                case PropagationType.SendMessageUpwards:
                    gameObject.SendMessageUpwards(methodName, value, options);
                    break;
            }
        }

        private void PropagateMessage(string methodName, SendMessageOptions options)
        {
            switch (propagationType)
            {
                case PropagationType.SendMessage:
                    gameObject.SendMessage(methodName, options);
                    break;

                case PropagationType.BroadcastMessage:
                    gameObject.BroadcastMessage(methodName, options);
                    break;

                case PropagationType.SendMessageUpwards:
                    gameObject.SendMessageUpwards(methodName, options);
                    break;
            }
        }
    }
}
