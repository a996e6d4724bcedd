/*
 * Turns two simultaneous touches into a pinch gesture measured in world space: distance change,
 * rotation and movement of the midpoint. The touch down, up, cancel and move callbacks feed
 * TouchStarted, TouchEnded and TouchMoved, which track at most two fingers in the touch1 and
 * touch2 slots. StartPinch records a baseline when both slots fill, ProcessPinch runs on each
 * later move of either tracked finger, and EndPinch runs when one of the two is released.
 * ProcessPinch reports values relative to the baseline plus per-event deltas, optionally applies
 * them to this transform, then sends OnPinch; the start and end stages send OnPinchStarted and
 * OnPinchEnded.
 */
using UnityEngine;

namespace UnityTools.TouchControls
{
    public class Pinchable : MonoBehaviour, ITouchableListener
    {
        /// <summary>
        /// Picks the delivery of pinch messages: this object only, this object and its children, or
        /// this object and its ancestors; any other value sends nothing.
        /// </summary>
        public PropagationType propagationType;
        public bool rotationEnabled;
        /// <summary>
        /// Multiplies each per-event angle delta, in degrees, before it is added to the local z
        /// rotation.
        /// </summary>
        public float rotationRatio = 1.0f;
        public bool translateEnabled;
        public float translateRatio = 1.0f;
        public bool scaleEnabled;
        /// <summary>
        /// Used as an exponent on the distance ratio: with scaleRatio 2, a finger distance growing
        /// from 1 to 2 units multiplies the scale by 4 rather than 2.
        /// </summary>
        public float scaleRatio = 1.0f;

        /// <summary>
        /// Two finger slots, with touch1 filled first; a third finger is ignored while both are
        /// occupied.
        /// </summary>
        private bool touch1Active;
        private Touch touch1;
        private bool touch2Active;
        private Touch touch2;
        /// <summary>
        /// The baseline fields are captured in StartPinch, and ProcessPinch measures angle and
        /// position against them.
        /// </summary>
        private float pinchDefaultDistance;
        private Vector2 defaultDirection;
        private Vector2 defaultCenter;
        /// <summary>
        /// Values from the previous pinch event turn absolute values into per-event deltas;
        /// StartPinch resets them.
        /// </summary>
        private float lastPinchDistance;
        private float lastAngle;
        private Vector2 lastPosition;

        public void OnTouchDown(Touch touch)
        {
            TouchStarted(touch);
        }

        public void OnTouchUp(Touch touch)
        {
            TouchEnded(touch);
        }

        public void OnTouchCanceled(Touch touch)
        {
            TouchEnded(touch);
        }

        /// <summary>
        /// Over, out and idle events do not affect the gesture.
        /// </summary>
        public void OnTouchOver(Touch touch)
        {
        }

        public void OnTouchOut(Touch touch)
        {
        }

        public void OnTouchMoved(Touch touch)
        {
            TouchMoved(touch);
        }

        public void OnTouchIdle(Touch touch)
        {
        }

        private void Awake()
        {
            touch1Active = false;
            touch2Active = false;
        }

        /// <summary>
        /// Fills the first free slot, and a pinch starts only at the moment the second slot fills.
        /// If touch1 was released while touch2 stayed down, the next finger refills touch1 and
        /// restarts the pinch with a fresh baseline.
        /// </summary>
        private void TouchStarted(Touch touch)
        {
            if (touch1Active == false)
            {
                touch1Active = true;
                touch1 = touch;
                if (touch2Active == true)
                {
                    StartPinch();
                }
            }
            else
            {
                if (touch2Active == false)
                {
                    touch2Active = true;
                    touch2 = touch;

                    if (touch1Active == true)
                    {
                        StartPinch();
                    }
                }
            }
        }

        /// <summary>
        /// Fingers that match neither slot are ignored. EndPinch fires only while the other slot is
        /// still active, so a pinch ends once, when the first of its two fingers lifts.
        /// </summary>
        private void TouchEnded(Touch touch)
        {
            if (touch1Active == true && touch1.fingerId == touch.fingerId)
            {
                touch1 = touch;
                touch1Active = false;
                if (touch2Active == true)
                {
                    EndPinch();
                }
            }
            else
            {
                if (touch2Active == true && touch2.fingerId == touch.fingerId)
                {
                    touch2 = touch;
                    touch2Active = false;
                    if (touch1Active == true)
                    {
                        EndPinch();
                    }
                }
            }
        }

        /// <summary>
        /// Storing the moved touch gives ProcessPinch the latest screen position of that finger;
        /// moves of untracked fingers, or moves while only one finger is tracked, do nothing.
        /// </summary>
        private void TouchMoved(Touch touch)
        {
            if (touch1Active == true && touch1.fingerId == touch.fingerId)
            {
                touch1 = touch;
                if (touch2Active == true)
                {
                    ProcessPinch();
                }
            }
            else
            {
                if (touch2Active == true && touch2.fingerId == touch.fingerId)
                {
                    touch2 = touch;
                    if (touch1Active == true)
                    {
                        ProcessPinch();
                    }
                }
            }
        }

        private void StartPinch()
        {
            Camera camera = GetCamera();

            // ScreenToWorldPoint returns a Vector3, and assigning it to a Vector2 drops its z.
            Vector2 touch1WorldPosition = camera.ScreenToWorldPoint(touch1.position);
            Vector2 touch2WorldPosition = camera.ScreenToWorldPoint(touch2.position);

            pinchDefaultDistance =  Vector2.Distance(touch1WorldPosition , touch2WorldPosition);
            defaultDirection = touch2WorldPosition - touch1WorldPosition;
            // Midpoint of the two fingers: fingers at (0,0) and (4,2) give a center of (2,1).
            defaultCenter = (touch2WorldPosition - touch1WorldPosition) * 0.5f + touch1WorldPosition;

            // The start message carries positions and distances only; angle and position stay at
            // their defaults.
            Pinch pinch = new Pinch();
            pinch.touch1WorldPosition = touch1WorldPosition;
            pinch.touch2WorldPosition = touch2WorldPosition;
            pinch.defaultDistance = pinchDefaultDistance;
            pinch.currentDistance = pinchDefaultDistance;

            lastPinchDistance = pinch.currentDistance;
            // These resets make the first ProcessPinch deltas count from the baseline, where the
            // angle is 0 and the offset is zero.
            lastAngle = 0.0f;
            lastPosition = Vector2.zero;

            PropagateMessage("OnPinchStarted", pinch, SendMessageOptions.DontRequireReceiver);
        }

        private void ProcessPinch()
        {
            Camera camera = GetCamera();

            Vector2 touch1WorldPosition = camera.ScreenToWorldPoint(touch1.position);
            Vector2 touch2WorldPosition = camera.ScreenToWorldPoint(touch2.position);

            Pinch pinch = new Pinch();
            pinch.touch1WorldPosition = touch1WorldPosition;
            pinch.touch2WorldPosition = touch2WorldPosition;
            pinch.defaultDistance = pinchDefaultDistance;
            pinch.currentDistance = Vector2.Distance(touch1WorldPosition, touch2WorldPosition);
            // Example: baseline 4, previous event 4, now 5 gives currentDistance 5 and
            // deltaDistance 1.
            pinch.deltaDistance = pinch.currentDistance - lastPinchDistance;

            Vector2 direction = touch2WorldPosition - touch1WorldPosition;
            pinch.angle = ComputeAngle(defaultDirection, direction);
            // Mathf.DeltaAngle takes the shortest signed difference, so moving from 179 to -179
            // degrees gives a delta of 2, not -358.
            pinch.deltaAngle = Mathf.DeltaAngle(lastAngle, pinch.angle);
            lastAngle = pinch.angle;

            Vector2 position = ((touch2WorldPosition - touch1WorldPosition) * 0.5f + touch1WorldPosition);
            // Offset of the current midpoint from the baseline midpoint, not an absolute world
            // position.
            pinch.position = position - defaultCenter;
            pinch.deltaPosition = pinch.position - lastPosition;
            lastPosition = pinch.position;

            lastPinchDistance = pinch.currentDistance;

            // The transform is already updated by the time receivers get OnPinch.
            DoTransforms(pinch);

            PropagateMessage("OnPinch", pinch, SendMessageOptions.DontRequireReceiver);
        }

        /// <summary>
        /// Atan2 of the 2D cross and dot products gives the signed angle from direction1 to
        /// direction2, with counterclockwise positive. Example: from (1,0) to (0,1) the cross
        /// product is 1 and the dot product is 0, giving 90 degrees.
        /// </summary>
        private float ComputeAngle(Vector2 direction1, Vector2 direction2)
        {
            Vector2 dirc1 = direction1;
            Vector2 dirc2 = direction2;
            float dircAngle = Mathf.Atan2(dirc1.x * dirc2.y - dirc2.x * dirc1.y, dirc1.x * dirc2.x + dirc1.y * dirc2.y);
            return (Mathf.Rad2Deg * dircAngle) % 360.0f;
        }

        private void EndPinch()
        {
            // Receivers get a Pinch with every field at its default.
            PropagateMessage("OnPinchEnded", new Pinch(), SendMessageOptions.DontRequireReceiver);
        }

        /// <summary>
        /// Uses the camera chosen by a Touchable on the same object, so both components convert
        /// positions with one camera; without a Touchable, Camera.main is used.
        /// </summary>
        private Camera GetCamera()
        {
            Touchable touchable = gameObject.GetComponent<Touchable>();
            if (touchable != null) { return touchable.GetCamera(); }
            return Camera.main;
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

        /// <summary>
        /// Only z rotation, x and y position, and x and y scale change; z position and z scale are
        /// left as they are.
        /// </summary>
        private void DoTransforms(Pinch pinch)
        {
            if (rotationEnabled == true)
            {
                Vector3 eulerAngles = gameObject.transform.localEulerAngles;
                eulerAngles.z += pinch.deltaAngle * rotationRatio;
                gameObject.transform.localEulerAngles = eulerAngles;
            }

            if (translateEnabled == true)
            {
                Vector3 position = gameObject.transform.localPosition;
                position.x += pinch.deltaPosition.x * translateRatio;
                position.y += pinch.deltaPosition.y * translateRatio;
                gameObject.transform.localPosition = position;
            }

            if (scaleEnabled == true)
            {
                Vector3 scale = gameObject.transform.localScale;
                // currentDistance minus deltaDistance equals the previous distance, so the factor
                // is the current distance over the previous one, raised to scaleRatio: fingers
                // going from 2 to 3 units apart with ratio 1 scale by 1.5.
                float scaleFactor = Mathf.Pow(pinch.currentDistance / (pinch.currentDistance - pinch.deltaDistance), scaleRatio);
                scale.x *= scaleFactor;
                scale.y *= scaleFactor;
                gameObject.transform.localScale = scale;
            }
        }
    }
}
