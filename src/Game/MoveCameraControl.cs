/*
 * Moves a camera around a ground target. Left mouse or one finger pans the target, right mouse or
 * a two-finger twist turns it, and the scroll wheel or a pinch zooms. Once Active is set,
 * LateUpdate reads each input into state fields: yaw, pitch, target distance and target position.
 * UpdateCameraPosition then eases the transform toward those values. ActiveFromCurrentPosition
 * sets Active and, on its first call, derives the target and angles from where the camera already
 * points. Awake finds a MoveCameraControlLimits in the scene, which clamps the pan area and the
 * zoom distance.
 */
using UnityEngine;
using UnityTools.Utils;

namespace Game
{
    // based on RotationalCameraControl
    public class MoveCameraControl : MonoBehaviour
    {
        /// <summary>
        /// Pivot that the camera looks at and orbits. Its rotation is yaw-only, so panning along
        /// its axes stays horizontal. LateUpdate uses it without a null check.
        /// </summary>
        [SerializeField]
        private Transform target;

        private bool active;

        private float moveSpeed = 2f;
        private float rotationSpeed = 60f;
        private float zoomSpeed = 1f;

        private float inchZoomMoveLimit = 1.5f;

        /// <summary>
        /// Pitch in degrees; mouse rotation clamps it to the range 5 to 90.
        /// </summary>
        private float groundAngle = 0f;
        /// <summary>
        /// Yaw in degrees, with no bounds.
        /// </summary>
        private float rotation;

        /// <summary>
        /// Zoom input changes targetDistance; currentDistance eases toward it each frame and sets
        /// the camera's actual offset.
        /// </summary>
        private float targetDistance;
        private float currentDistance;

        /// <summary>
        /// Stays null when Awake finds no MoveCameraControlLimits. Zoom is then only floored at
        /// zero.
        /// </summary>
        private Limit distanceLimit;

        /// <summary>
        /// Pitch and yaw captured at the right-button press. Rotation is computed from the total
        /// drag since the press, not from per-frame deltas.
        /// </summary>
        private float downGroundAngle;
        private float downRotation;

        private int prevTouchCount = 0;
        private bool touchCountChanged;

        /// <summary>
        /// Press position shared by panning and mouse rotation; each re-captures it on its own
        /// button press.
        /// </summary>
        private Vector2 downPosition;

        /// <summary>
        /// Target position at the pan press; the pan offset is always added to this anchor.
        /// </summary>
        private Vector3 targetDownPosition;

        private TwoFingerGesture twoFingerGesture;

        private LocationPointsManager locationPointsManager;

        /// <summary>
        /// Guards the one-time setup in ActiveFromCurrentPosition. Later calls keep the existing
        /// target, distance and angles.
        /// </summary>
        private bool initialyActivated;

        private MoveCameraControlLimits controlLimits;

        /// <summary>
        /// Setting this to true directly skips the setup in ActiveFromCurrentPosition, so the
        /// distances stay at zero until something else sets them.
        /// </summary>
        public bool Active
        {
            get
            {
                return active;
            }
            set
            {
                active = value;
            }
        }

        private void Awake()
        {
            twoFingerGesture = GetComponent<TwoFingerGesture>();
            if (twoFingerGesture == null)
            {
                twoFingerGesture = gameObject.AddComponent<TwoFingerGesture>();
            }

            // Looked up once here, so a limits object created later is not picked up. The distance
            // limits are copied now, but the pan limits are read on every move.
            controlLimits = FindObjectOfType<MoveCameraControlLimits>();
            if (controlLimits != null)
            {
                 distanceLimit = new Limit(controlLimits.MinDistance, controlLimits.MaxDistance);
            }
        }

        /// <summary>
        /// Enables control starting from the camera's current pose. Both rotations are snapped at
        /// once, so the first LateUpdate has no leftover slerp.
        /// </summary>
        public void ActiveFromCurrentPosition()
        {
            if (!initialyActivated)
            {
                // Ground plane at y = 0 with an upward normal.
                Plane groundPlane = new Plane(new Vector3(0f, 1f, 0f), new Vector3(0f, 0f, 0f));
                Ray ray = new Ray(transform.position, transform.forward);

                // If the forward ray is parallel to the ground or points away from it, Raycast
                // returns false. The target then keeps its old position, and the distance is
                // measured to it anyway.
                if (groundPlane.Raycast(ray, out float distance))
                {
                    target.position = ray.GetPoint(distance);
                }

                currentDistance = (transform.position - target.position).magnitude;
                targetDistance = currentDistance;
                // eulerAngles.x lies in the range 0 to 360, so a camera tilted slightly upward
                // reads as about 350. This value is not clamped here.
                groundAngle = transform.rotation.eulerAngles.x;
                rotation = transform.rotation.eulerAngles.y;

                initialyActivated = true;
            }

            Quaternion toTargetRotation = Quaternion.Euler(new Vector3(0, rotation, 0));
            target.rotation = toTargetRotation;

            Quaternion toRotation = Quaternion.Euler(new Vector3(groundAngle, rotation, 0));
            transform.rotation = toRotation;

            active = true;
        }

        private void OnDrawGizmos()
        {
            if (target != null)
            {
                Gizmos.color = Color.red;
                Gizmos.DrawLine(transform.position, target.position);
            }
        }

        /// <summary>
        /// Touch-change detection runs first because ReadMoveInput uses its result. All input is
        /// read before UpdateCameraPosition, so every change shows in the same frame.
        /// </summary>
        private void LateUpdate()
        {
            if (!active)
            {
                return;
            }

            DetectTouchCountChanges();

            ReadMouseRotationInput();
            ReadTouchRotationInput();

            ReadMoveInput();
            ReadZoomInput();

            UpdateCameraPosition();

            UpdateLabels();
        }

        /// <summary>
        /// Keeps trying to find a LocationPointsManager on each frame until one exists, then caches
        /// it.
        /// </summary>
        private void UpdateLabels()
        {
            if (locationPointsManager == null)
            {
                locationPointsManager = FindObjectOfType<LocationPointsManager>();
            }

            if (locationPointsManager != null)
            {
                locationPointsManager.UpdateLabels();
            }
        }

        /// <summary>
        /// Eases toward the stored state with a factor of deltaTime × 10. At 60 fps that is about
        /// 0.167, so each frame closes about a sixth of the remaining gap; the result depends on
        /// frame rate.
        /// </summary>
        private void UpdateCameraPosition()
        {
            Quaternion toTargetRotation = Quaternion.Euler(new Vector3(0, rotation, 0));
            target.rotation = Quaternion.Slerp(target.rotation, toTargetRotation, Time.deltaTime * 10.0f);

            Quaternion toRotation = Quaternion.Euler(new Vector3(groundAngle, rotation, 0));
            transform.rotation = Quaternion.Slerp(transform.rotation, toRotation, Time.deltaTime * 10.0f);

            currentDistance = Mathf.Lerp(currentDistance, targetDistance, Time.deltaTime * 10.0f);
            // The position is set after the rotation, so it uses the new forward vector. The
            // camera sits currentDistance behind the target and faces it.
            transform.position = target.position - transform.forward * currentDistance;
        }

        private void DetectTouchCountChanges()
        {
            // True only on the frame when the touch count differs from the previous frame.
            touchCountChanged = Input.touchCount == prevTouchCount ? false : true;
            prevTouchCount = Input.touchCount;
        }

        private void ReadMoveInput()
        {
            // With two or more fingers down, pinch and twist gestures take over, so no panning
            // happens.
            if (Input.touchCount > 1)
            {
                return;
            }

            // A change in touch count re-anchors the pan, for example going from two fingers back
            // to one. Without it the remaining finger's offset would be measured from a stale
            // press and the view would jump.
            if (Input.GetMouseButtonDown(0) || touchCountChanged)
            {
                downPosition = Input.mousePosition;
                targetDownPosition = target.position;
            }

            if (Input.GetMouseButton(0))
            {
                // Total screen offset since the press, not this frame's movement.
                Vector2 currentDeltaPosition = (Vector2)Input.mousePosition - downPosition;

                // Pan speed grows with the square root of distance. At distance 25 one inch of
                // drag moves 2 × 5 = 10 units; at distance 100 it moves 20.
                float modifiedMoveSpeed = moveSpeed * Mathf.Sqrt(currentDistance);

                float xDeltaPosition = PixelsToInches(currentDeltaPosition.x) * modifiedMoveSpeed;
                float zDeltaPosition = PixelsToInches(currentDeltaPosition.y) * modifiedMoveSpeed;

                Vector3 currentTargetPosition = targetDownPosition;
                // Negated so the ground follows the finger: dragging right moves the target left
                // along its yaw-only right axis.
                currentTargetPosition += target.right.normalized * -xDeltaPosition;
                currentTargetPosition += target.forward.normalized * -zDeltaPosition;

                // Clamps in world x and z to the limits box, independent of the camera's heading.
                if (controlLimits != null)
                {
                    if (controlLimits.XLimit != null)
                    {
                        // Apply left limit.
                        if (currentTargetPosition.x < controlLimits.XLimit.Min)
                        {
                            currentTargetPosition.x = controlLimits.XLimit.Min;
                        }
                        // Apply right limit.
                        if (currentTargetPosition.x > controlLimits.XLimit.Max)
                        {
                            currentTargetPosition.x = controlLimits.XLimit.Max;
                        }
                    }

                    if (controlLimits.ZLimit != null)
                    {
                        // Apply bottom limit.
                        if (currentTargetPosition.z < controlLimits.ZLimit.Min)
                        {
                            currentTargetPosition.z = controlLimits.ZLimit.Min;
                        }
                        // Apply top limit.
                        if (currentTargetPosition.z > controlLimits.ZLimit.Max)
                        {
                            currentTargetPosition.z = controlLimits.ZLimit.Max;
                        }
                    }
                }

                // The target eases toward the anchored position instead of snapping to it.
                target.position = Vector3.Lerp(target.position, currentTargetPosition, Time.deltaTime * 10.0f);
            }
        }

        private void ReadMouseRotationInput()
        {
            // Touch input is handled by the pan and gesture paths instead.
            if (Input.touchCount > 0)
            {
                return;
            }

            if (Input.GetMouseButtonDown(1))
            {
                downPosition = Input.mousePosition;

                downGroundAngle = groundAngle;
                downRotation = rotation;
            }

            if (Input.GetMouseButton(1))
            {
                // Angle is computed from delta pixel position.
                Vector2 currentDeltaPosition = (Vector2)Input.mousePosition - downPosition;
                // For example, a 96-pixel rightward drag on WebGL is 1 inch, so yaw increases by
                // 60 degrees. Vertical movement is inverted, so dragging up lowers the pitch.
                Vector2 currentDeltaDegrees = GetCurrentDeltaDegrees(currentDeltaPosition);

                // Set new rotation.
                rotation = downRotation + currentDeltaDegrees.x;
                groundAngle = downGroundAngle + currentDeltaDegrees.y;

                // Keeps the camera at least 5 degrees above the horizon and no further than
                // straight down.
                if (groundAngle < 5.0f)
                {
                    groundAngle = 5.0f;
                }

                if (groundAngle > 90.0f)
                {
                    groundAngle = 90.0f;
                }
            }
        }

        private void ReadTouchRotationInput()
        {
            if (twoFingerGesture.State != TwoFingerGestureState.Active)
            {
                return;
            }

            // Applied as a per-frame delta, unlike the mouse path, which uses the offset from the
            // press.
            rotation -= twoFingerGesture.DeltaAngle;
        }

        private void ReadZoomInput()
        {
            float targetDistanceScale = 0f;

            // The pinch is used only with exactly two touches; any other count reads the scroll
            // wheel.
            if (Input.touchCount == 2)
            {
                targetDistanceScale = PixelsToInches(twoFingerGesture.DeltaPinchSize);
            }
            else
            {
                targetDistanceScale = Input.mouseScrollDelta.y * 0.1f;
            }

            if (targetDistanceScale == 0.0f)
            {
                return;
            }

            // Positive input zooms in by dividing and negative input zooms out by multiplying. A
            // scroll of +1 gives 0.1, so the scale is 1/1.1 ≈ 0.909; a scroll of −1 gives 1.1.
            // Zooming in then out by equal amounts returns to the same distance.
            if (targetDistanceScale > 0.0f)
            {
                targetDistanceScale = 1.0f / (1.0f + targetDistanceScale * zoomSpeed);
            }
            else if (targetDistanceScale < 0.0f)
            {
                targetDistanceScale = -targetDistanceScale;
                targetDistanceScale = 1.0f + targetDistanceScale * zoomSpeed;
            }

            targetDistance *= targetDistanceScale;

            // With limits the distance is clamped to Min and Max; without limits it is only
            // floored at zero.
            if (distanceLimit != null && targetDistance < distanceLimit.Min)
            {
                targetDistance = distanceLimit.Min;
            }
            else if (distanceLimit != null && targetDistance > distanceLimit.Max)
            {
                targetDistance = distanceLimit.Max;
            }
            else if (targetDistance < 0.0f)
            {
                targetDistance = 0.0f;
            }
        }

        private Vector2 GetCurrentDeltaDegrees(Vector2 currentDeltaPosition)
        {
            Vector2 currentDeltaDegrees = new Vector2();
            currentDeltaDegrees.x = PixelsToInches(currentDeltaPosition.x) * rotationSpeed;
            currentDeltaDegrees.y = -PixelsToInches(currentDeltaPosition.y) * rotationSpeed;
            return currentDeltaDegrees;
        }

        /// <summary>
        /// Converts screen pixels to physical inches so drag speed matches across displays. WebGL
        /// assumes 96 dpi, the editor uses Screen.dpi, and other platforms use ScreenUtils.Dpi.
        /// </summary>
        private float PixelsToInches(float pixels)
        {
            if (Application.platform == RuntimePlatform.WebGLPlayer)
            {
                return pixels / 96f;
            }
            if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor)
            {
                return pixels / Screen.dpi;
            }
            return pixels / ScreenUtils.Dpi;
        }
    }
}
