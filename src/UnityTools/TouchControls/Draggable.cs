/*
 * Moves the object with one finger across a plane through its current position (normal from
 * draggingPlaneNormal), keeping the offset between the grab point and the object. A touch down
 * records that offset and the finger id. Moves by the same finger project the screen point onto
 * the plane, apply local axis locks relative to the parent, and move the object when moveEnabled
 * is set. Up, cancel or CancelDrag end the drag. A velocity is sampled during the drag and
 * reported with OnDraggingEnded. Start, move and end messages go out through the Unity message
 * call that propagationType selects.
 */
using UnityEngine;

namespace UnityTools.TouchControls
{
    public class Draggable : MonoBehaviour, ITouchableListener
    {
        public PropagationType propagationType;
        public bool localXLocked;
        public bool localYLocked;
        public bool localZLocked;
        /// <summary>
        /// The default (0, 0, -1) gives a plane parallel to world XY through the object's position.
        /// </summary>
        public Vector3 draggingPlaneNormal = new Vector3(0, 0, -1);
        public bool moveEnabled = true;

        private bool touchDown;
        private int fingerId;
        /// <summary>
        /// Object position minus the touch's hit point on the plane, fixed for the whole drag.
        /// </summary>
        private Vector3 objectDeltaPosition;
        /// <summary>
        /// Position the drag is steering toward; kept even when moveEnabled is false, so deltas are
        /// still reported.
        /// </summary>
        private Vector3 objectPosition;
        private Vector3 draggingSpeed = new Vector3(0, 0, 0);
        private bool draggingSpeedValid;
        private TimePosition timePosition;
        private bool hasMoved;

        private void Awake()
        {
            touchDown = false;
            fingerId = 0;
        }

        public void OnTouchDown(Touch touch)
        {
            // Only one drag at a time: a second finger touching down mid-drag is ignored.
            if (touchDown == true) { return; }

            draggingSpeed = Vector3.zero;
            draggingSpeedValid = false;
            timePosition.valid = false;
            hasMoved = false;

            Vector3 intersetionPoint;
            if (TouchIntersectsDraggingPlane(touch, out intersetionPoint))
            {
                // Keeps the object from jumping its pivot under the finger: object at (2,1,0) and
                // hit at (1.5,1,0) give offset (0.5,0,0), so a later hit at (3,2,0) puts the
                // object at (3.5,2,0).
                objectDeltaPosition = gameObject.transform.position - intersetionPoint;
            }
            else
            {
                objectDeltaPosition = Vector3.zero;
            }

            objectPosition = gameObject.transform.position;
            UpdateDraggingSpeed(objectPosition);

            touchDown = true;
            fingerId = touch.fingerId;

            PropagateMessage("OnDraggingStarted", SendMessageOptions.DontRequireReceiver);
        }

        public void OnTouchUp(Touch touch)
        {
            // Only the finger that started the drag can end it.
            if (touchDown == false || touch.fingerId != fingerId) { return; }

            CheckForValidDraggingSpeed(touch);
            // A touch released without any move event reports zero speed even if a sample was
            // computed.
            if(hasMoved == false)
            {
                draggingSpeed = Vector3.zero;
            }

            touchDown = false;
            fingerId = 0;
            PropagateMessage("OnDraggingEnded", draggingSpeed, SendMessageOptions.DontRequireReceiver);
        }

        public void OnTouchCanceled(Touch touch)
        {
            if (touchDown == false || touch.fingerId != fingerId) { return; }

            CheckForValidDraggingSpeed(touch);
            if (hasMoved == false)
            {
                draggingSpeed = Vector3.zero;
            }

            touchDown = false;
            fingerId = 0;
            PropagateMessage("OnDraggingEnded", draggingSpeed, SendMessageOptions.DontRequireReceiver);
        }

        public void OnTouchOver(Touch touch)
        {
        }

        public void OnTouchOut(Touch touch)
        {
        }

        public void OnTouchMoved(Touch touch)
        {
            if (touchDown == false || touch.fingerId != fingerId) { return; }

            hasMoved = true;
            Vector3 intersetionPoint;
            if (TouchIntersectsDraggingPlane(touch, out intersetionPoint))
            {
                Vector3 targetPosition = intersetionPoint + objectDeltaPosition;
                // Locks work in the parent's local space and hold the current local coordinate; an
                // object without a parent ignores the locks.
                if(transform.parent != null)
                {
                    Vector3 localTargetPosition = transform.parent.InverseTransformPoint(targetPosition);
                    if (localXLocked) { localTargetPosition.x = transform.localPosition.x; }
                    if (localYLocked) { localTargetPosition.y = transform.localPosition.y; }
                    if (localZLocked) { localTargetPosition.z = transform.localPosition.z; }
                    targetPosition = transform.parent.TransformPoint(localTargetPosition);
                }

                Vector3 deltaPosition = targetPosition - objectPosition;
                Vector3 deltaPositionLocal = deltaPosition;
                if (transform.parent != null)
                {
                    // Difference of both points in the parent's space, so it reflects parent
                    // rotation and scale, unlike the world delta.
                    deltaPositionLocal =
                        transform.parent.InverseTransformPoint(targetPosition) -
                        transform.parent.InverseTransformPoint(objectPosition);
                }

                objectPosition = targetPosition;
                UpdateDraggingSpeed(objectPosition);

                if (moveEnabled)
                {
                    gameObject.transform.position = objectPosition;
                }

                PropagateMessage("OnDraggingMoved", deltaPosition, SendMessageOptions.DontRequireReceiver);
                PropagateMessage("OnDraggingMovedLocal", deltaPositionLocal, SendMessageOptions.DontRequireReceiver);
            }
        }

        public void OnTouchIdle(Touch touch)
        {
        }

        /// <summary>
        /// Ends the drag from code with zero speed and no finger check, so listeners still get
        /// OnDraggingEnded.
        /// </summary>
        public void CancelDrag()
        {
            if(touchDown == false) { return; }

            draggingSpeed = Vector3.zero;

            touchDown = false;
            fingerId = 0;
            PropagateMessage("OnDraggingEnded", draggingSpeed, SendMessageOptions.DontRequireReceiver);
        }

        /// <summary>
        /// Returns false with a zero point when there is no camera or when Plane.Raycast finds no
        /// hit, such as a ray parallel to the plane or one pointing away from it.
        /// </summary>
        private bool TouchIntersectsDraggingPlane(Touch touch, out Vector3 intersetionPoint)
        {
            Camera camera = GetCamera();
            if (camera == null)
            {
                intersetionPoint = Vector3.zero;
                return false;
            }

            Ray ray = camera.ScreenPointToRay(touch.position);
            Plane draggingPlane = new Plane(draggingPlaneNormal, gameObject.transform.position);
            float enter = 0.0f;

            if (draggingPlane.Raycast(ray, out enter))
            {
                intersetionPoint = ray.GetPoint(enter);
                return true;
            }

            intersetionPoint = Vector3.zero;
            return false;
        }

        /// <summary>
        /// Prefers the camera of a Touchable on the same object, falling back to Camera.main.
        /// </summary>
        private Camera GetCamera()
        {
            Touchable touchable = gameObject.GetComponent<Touchable>();
            if(touchable != null) { return touchable.GetCamera(); }
            return Camera.main;
        }

        /// <summary>
        /// The first call after a reset only stores a sample. Later calls compute speed once more
        /// than 0.01 s has passed: a sample at 1.00 s and x=0, then x=0.5 at 1.05 s, give 0.5 /
        /// 0.05 = 10 units/s and replace the sample. Calls closer together keep the old speed and
        /// sample.
        /// </summary>
        private void UpdateDraggingSpeed(Vector3 objectPosition)
        {
            if (timePosition.valid == false)
            {
                timePosition.time = Time.time;
                timePosition.position = objectPosition;
                timePosition.valid = true;
            }
            else
            {
                float timeRange = Time.time - timePosition.time;
                if (timeRange > 0.01f)
                {
                    draggingSpeed = (objectPosition - timePosition.position) / timeRange;
                    draggingSpeedValid = true;

                    timePosition.time = Time.time;
                    timePosition.position = objectPosition;
                }
            }
        }

        /// <summary>
        /// Used at release when no sample pair was far enough apart: estimates speed from the last
        /// sample to the release point over the elapsed time.
        /// </summary>
        void CheckForValidDraggingSpeed(Touch touch)
        {
            if (draggingSpeedValid == false)
            {
                Vector3 intersetionPoint;
                if (TouchIntersectsDraggingPlane(touch, out intersetionPoint))
                {
                    Vector3 targetPosition = intersetionPoint + objectDeltaPosition;
                    draggingSpeed = (targetPosition - timePosition.position) / (Time.time - timePosition.time);
                }
            }
        }

        /// <summary>
        /// Both overloads do nothing for a propagationType outside the three listed cases.
        /// </summary>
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
