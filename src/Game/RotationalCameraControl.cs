/*
 * Orbits the camera around a target point using yaw and pitch angles and a distance, all in
 * degrees and world units. Each LateUpdate reads mouse or single-touch drags into the angles and
 * scroll-wheel or two-finger pinch input (via PinchGesture's deltaPinchSize) into targetDistance.
 * It then eases rotation and distance toward those values and places the camera at Target minus
 * forward times distance. Target is targetPosition raised or lowered according to pitch within the
 * vertical limit, and it is eased too. The Init methods and the limit setters write the angles,
 * distance and transform directly, while the static Menu and FilterPanel flags suspend input.
 */
using UnityEngine;
using UnityTools.Utils;

namespace Game
{
    // Camera control rotation around the target.
    public class RotationalCameraControl : MonoBehaviour
    {
        /// <summary>
        /// Base point of the orbit; ComputeCurrentTarget adds a vertical offset to it, and the
        /// camera actually orbits the eased slidingTarget.
        /// </summary>
        public Vector3 targetPosition;

        private bool rotationEnabled;

        private bool zoomEnabled;

        private float rotationSpeed = 60f;

        private float zoomSpeed = 1f;

        private float distance = 10.0f;

        /// <summary>
        /// Zoom input and limits write this value, while distance eases toward it at rate
        /// deltaTime*10 in LateUpdate.
        /// </summary>
        private float targetDistance = 10.0f;

        private float horizontalRotation;

        /// <summary>
        /// Pitch used as the x of Quaternion.Euler(vertical, horizontal, 0); the Init paths store
        /// values above 90 minus 360, so 350 becomes -10 and compares correctly with negative
        /// limits.
        /// </summary>
        private float verticalRotation;

        private int prevTouchCount = 0;

        /// <summary>
        /// Set by DetectTouchCountChanges and read by ReadRotationInput to re-anchor a drag when
        /// the finger count changes.
        /// </summary>
        private bool touchCountChanged;

        /// <summary>
        /// Drag anchor: rotation is computed as an absolute offset from these values rather than
        /// accumulated frame by frame, so re-anchoring must update all three together.
        /// </summary>
        private Vector2 downPosition;

        private float downHorizontalRotation;

        private float downVerticalRotation;

        /// <summary>
        /// Vertical travel of the target above and below targetPosition, mapped from pitch in
        /// ComputeCurrentTarget; the offset is applied only when at least one of the two is
        /// positive.
        /// </summary>
        public float targetMoveUpLimit;

        public float targetMoveDownLimit;

        private Limit horizontalAngleLimit;

        private Limit verticalAngleLimit;

        private Limit distanceLimit;

        private Vector3 slidingTarget;

        private PinchGesture pinchGesture;

        private LocationPointsManager locationPointsManager;

        private SceneCameraControl sceneCameraControl;

        private bool lockSmoothSliding;

        /// <summary>
        /// Seconds of deltaTime accumulated since LockSmoothSliding; snapping stops at 0.5.
        /// </summary>
        private float lockSmoothSlidingCounter;

        public float HorizontalRotation
        {
            get
            {
                return horizontalRotation;
            }
        }

        public float VerticalRotation
        {
            get
            {
                return verticalRotation;
            }
        }

        public float Distance
        {
            get
            {
                return distance;
            }
        }

        public SceneCameraControl SceneCameraControl
        {
            get
            {
                if (sceneCameraControl == null)
                {
                    sceneCameraControl = GetComponent<SceneCameraControl>();
                }
                return sceneCameraControl;
            }
        }

        public Vector3 SlidingTarget
        {
            get
            {
                return slidingTarget;
            }
        }

        public bool RotationEnabled
        {
            get
            {
                return rotationEnabled;
            }
            set
            {
                rotationEnabled = value;
            }
        }

        public bool ZoomEnabled
        {
            get
            {
                return zoomEnabled;
            }
            set
            {
                zoomEnabled = value;
            }
        }

        public float RotationSpeed
        {
            get
            {
                return rotationSpeed;
            }
            set
            {
                rotationSpeed = value;
            }
        }

        public float ZoomSpeed
        {
            get
            {
                return zoomSpeed;
            }
            set
            {
                zoomSpeed = value;
            }
        }

        /// <summary>
        /// Re-anchors the drag to the current mouse position and angles, so a drag in progress does
        /// not jump after the angles were changed from outside.
        /// </summary>
        public void RestartInput()
        {
            downPosition = Input.mousePosition;
            downHorizontalRotation = horizontalRotation;
            downVerticalRotation = verticalRotation;
        }

        /// <summary>
        /// The position must be set first because InitFromCurrentPosition derives distance and
        /// angles from transform.position.
        /// </summary>
        public void Init(Vector3 targetPosition, Vector3 cameraPosition, float targetMoveUpLimit = 0.0f, float targetMoveDownLimit = 0.0f)
        {
            // Position is set here.
            transform.position = cameraPosition;
            // Then is inited based on it.
            InitFromCurrentPosition(targetPosition, targetMoveUpLimit, targetMoveDownLimit);
        }

        /// <summary>
        /// Takes the angles and distance as given instead of deriving them with LookAt, then snaps
        /// the rotation and locks sliding.
        /// </summary>
        public void Init(Vector3 targetPosition, Vector3 cameraPosition, float targetMoveUpLimit, float targetMoveDownLimit, float verticalRotation, float horizontalRotation, float distance)
        {
            transform.position = cameraPosition;

            this.targetPosition = targetPosition;
            this.targetMoveUpLimit = targetMoveUpLimit;
            this.targetMoveDownLimit = targetMoveDownLimit;

            this.distance = distance;
            targetDistance = distance;

            this.horizontalRotation = horizontalRotation;
            this.verticalRotation = verticalRotation;

            // Compute vertical rotation limit.
            if (verticalRotation > 90.0f)
            {
                this.verticalRotation -= 360.0f;
            }

            // Find target according to new rotation.
            slidingTarget = ComputeCurrentTarget();

            // New rotation.
            transform.rotation = Quaternion.Euler(new Vector3(verticalRotation, horizontalRotation, 0.0f));

            // For 0.5 s the target snaps to its computed value instead of gliding from where the
            // previous setup left it.
            LockSmoothSliding();
        }

        /// <summary>
        /// slidingTarget is set to the raw targetPosition first so the LookAt in the parameterless
        /// overload aims at it.
        /// </summary>
        public void InitFromCurrentPosition(Vector3 targetPosition, float targetMoveUpLimit = 0.0f, float targetMoveDownLimit = 0.0f)
        {
            this.targetPosition = targetPosition;
            this.slidingTarget = targetPosition;
            this.targetMoveUpLimit = targetMoveUpLimit;
            this.targetMoveDownLimit = targetMoveDownLimit;

            InitFromCurrentPosition();
        }

        /// <summary>
        /// Aims the camera at the current Target and reads distance, yaw and pitch back from the
        /// transform; slidingTarget is recomputed with the pitch offset only afterwards.
        /// </summary>
        public void InitFromCurrentPosition()
        {
            // Find target according to current state.
            transform.LookAt(Target);

            distance = (transform.position - Target).magnitude;
            // Equal values mean no zoom easing starts after the reset.
            targetDistance = distance;
            horizontalRotation = transform.rotation.eulerAngles.y;
            verticalRotation = transform.rotation.eulerAngles.x;

            // eulerAngles.x lies in 0..360, so 330 becomes -30 here.
            if (verticalRotation > 90.0f)
            {
                verticalRotation = verticalRotation - 360.0f;
            }

            // Find current target.
            slidingTarget = ComputeCurrentTarget();
            LockSmoothSliding();
        }

        public Limit HorizontalAngleLimit
        {
            get
            {
                return horizontalAngleLimit;
            }
            set
            {
                horizontalAngleLimit = value;
                // Only the midpoint fallback reports changed; a plain 360 wrap, such as 370 to 10,
                // updates the field without touching the transform, since the orientation is the
                // same.
                bool changed;
                horizontalRotation = AlignAngleToAngleLimit(horizontalRotation, horizontalAngleLimit, out changed);

                if (changed)
                {
                    transform.rotation = Quaternion.Euler(new Vector3(verticalRotation, horizontalRotation, 0.0f));
                    // Keeps the current distance and moves the camera along the new forward so it
                    // stays on the orbit.
                    transform.position = Target - transform.forward * distance;
                }
            }
        }

        public Limit VerticalAngleLimit
        {
            get
            {
                return verticalAngleLimit;
            }
            set
            {
                verticalAngleLimit = value;
                bool changed;
                verticalRotation = AlignAngleToAngleLimit(verticalRotation, verticalAngleLimit, out changed);

                if (changed)
                {
                    transform.rotation = Quaternion.Euler(new Vector3(verticalRotation, horizontalRotation, 0.0f));
                    transform.position = Target - transform.forward * distance;
                }
            }
        }

        public Limit DistanceLimit
        {
            get
            {
                return distanceLimit;
            }
            set
            {
                distanceLimit = value;

                // A null limit leaves distance unclamped; an out-of-range distance snaps both
                // distance and targetDistance to the bound and moves the camera immediately,
                // without easing.
                if (distanceLimit != null)
                {
                    if (distance < distanceLimit.Min)
                    {
                        distance = distanceLimit.Min;
                        targetDistance = distance;
                        transform.position = Target - transform.forward * distance;
                    }
                    else if (distance > distanceLimit.Max)
                    {
                        distance = distanceLimit.Max;
                        targetDistance = distance;
                        transform.position = Target - transform.forward * distance;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the eased slidingTarget, not targetPosition, so the camera follows the smoothed
        /// point.
        /// </summary>
        public Vector3 Target
        {
            get
            {
                return slidingTarget;
            }
        }

        /// <summary>
        /// Places the camera instantly: the target is computed rather than eased, and
        /// targetDistance is used, so any pending zoom is applied at once.
        /// </summary>
        public void ComputeCurrentPosition()
        {
            slidingTarget = ComputeCurrentTarget();

            if (rotationEnabled)
            {
                transform.rotation = Quaternion.Euler(new Vector3(verticalRotation, horizontalRotation, 0.0f));
            }

            if (rotationEnabled || zoomEnabled)
            {
                transform.position = Target - transform.forward * targetDistance;
            }
        }

        /// <summary>
        /// Runs at the top of LateUpdate before the menu checks, so the target keeps moving even
        /// while input is suspended.
        /// </summary>
        private void UpdateSlidingTarget()
        {
            if (lockSmoothSliding)
            {
                slidingTarget = ComputeCurrentTarget();
                lockSmoothSlidingCounter += Time.deltaTime;

                if (lockSmoothSlidingCounter >= 0.5f)
                {
                    lockSmoothSliding = false;
                }
            }
            else
            {
                // With t = deltaTime*10, at 60 fps about a sixth of the remaining gap is closed
                // each frame; Vector3.Lerp clamps t at 1 once deltaTime reaches 0.1.
                slidingTarget = Vector3.Lerp(slidingTarget, ComputeCurrentTarget(), Time.deltaTime * 10.0f);
            }
        }

        private void LockSmoothSliding()
        {
            lockSmoothSlidingCounter = 0;
            lockSmoothSliding = true;
        }

        /// <summary>
        /// Maps pitch linearly onto the target height. With limits 10..50, up 2, down 1 and pitch
        /// 30: angleDelta 20 of 40 gives 0.5, times the range 3 is 1.5, so y = -1 + 1.5 = 0.5.
        /// Pitch at Min gives -down and at Max gives +up.
        /// </summary>
        private Vector3 ComputeCurrentTarget()
        {
            Vector3 additionalPosition = Vector3.zero;

            if (targetMoveUpLimit > 0.0f || targetMoveDownLimit > 0.0f)
            {
                if (VerticalAngleLimit != null)
                {
                    if (VerticalAngleLimit.Min > 0.0f || VerticalAngleLimit.Max > 0.0f)
                    {
                        // Angle movement range.
                        float angleMovement = VerticalAngleLimit.Max - VerticalAngleLimit.Min;

                        // Camera rotation according to the min up-down position.
                        float angleDelta = verticalRotation - VerticalAngleLimit.Min;

                        // Target movement range.
                        float yPositionMovement = targetMoveUpLimit + targetMoveDownLimit;

                        // Camera angle roations percentage.
                        float deltaPercentage = angleDelta / angleMovement;

                        // How much the target should move up.
                        float yPositionDelta = deltaPercentage * yPositionMovement;

                        // Target final position to be added.
                        additionalPosition.y = -targetMoveDownLimit + yPositionDelta;
                    }
                }
            }

            return targetPosition + additionalPosition;
        }

        /// <summary>
        /// PinchGesture is added if missing because ReadZoomInput reads its deltaPinchSize every
        /// zoom frame.
        /// </summary>
        private void Awake()
        {
            pinchGesture = GetComponent<PinchGesture>();
            if (pinchGesture == null)
            {
                pinchGesture = gameObject.AddComponent<PinchGesture>();
            }
        }

        /// <summary>
        /// Order matters: touch-count changes are detected before the rotation read that uses them,
        /// inputs set the goal angles and distance, and only then do Slerp and Lerp ease toward
        /// them. An open menu skips everything after sliding, including labels, and the filter
        /// panel still updates labels.
        /// </summary>
        private void LateUpdate()
        {
            UpdateSlidingTarget();

            if (Menu.MenuOpened)
            {
                return;
            }

            if (FilterPanel.FilterPanelOpened)
            {
                UpdateLabels();
                return;
            }

            if (rotationEnabled || zoomEnabled)
            {
                DetectTouchCountChanges();
            }

            if (rotationEnabled)
            {
                ReadRotationInput();
            }

            if (zoomEnabled)
            {
                ReadZoomInput();
            }

            if (rotationEnabled)
            {
                // Set view angle.
                Quaternion toRotation = Quaternion.Euler(new Vector3(verticalRotation, horizontalRotation, 0));
                // Same deltaTime*10 easing as distance, so rotation and zoom settle together.
                transform.rotation = Quaternion.Slerp(transform.rotation, toRotation, Time.deltaTime * 10);
            }

            if (rotationEnabled || zoomEnabled)
            {
                // Zoom in and out.
                distance = Mathf.Lerp(distance, targetDistance, Time.deltaTime * 10.0f);

                // Final position.
                transform.position = Target - transform.forward * distance;
            }

            UpdateLabels();
        }

        /// <summary>
        /// The LocationPointsManager is found once and cached; while none exists the scene is
        /// searched again on each call.
        /// </summary>
        private void UpdateLabels()
        {
            if (rotationEnabled || zoomEnabled)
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
        }

        private void DetectTouchCountChanges()
        {
            // True on any frame whose count differs from the previous one, including a drop to
            // zero.
            touchCountChanged = Input.touchCount == prevTouchCount ? false : true;
            prevTouchCount = Input.touchCount;
        }

        /// <summary>
        /// With two or more touches the method returns before anything is read, so a pinch never
        /// rotates.
        /// </summary>
        private void ReadRotationInput()
        {
            // If more than one touch won't rotate.
            if (Input.touchCount > 1)
            {
                return;
            }

            // Re-anchoring on a count change, such as lifting one of two fingers, keeps the
            // rotation from jumping to the remaining finger's offset.
            if (Input.GetMouseButtonDown(0) || touchCountChanged)
            {
                // Renew this values when this touch occurs.
                downPosition = Input.mousePosition;
                downHorizontalRotation = horizontalRotation;
                downVerticalRotation = verticalRotation;
            }

            if (Input.GetMouseButton(0))
            {
                // Angle is computed from delta pixel position.
                Vector2 currentDeltaPosition = (Vector2)Input.mousePosition - downPosition;
                // On WebGL with rotationSpeed 60, a 96 px drag is one inch, giving 60 degrees of
                // yaw; the y delta is negated, so 96 px upward gives -60 degrees of pitch.
                Vector2 currentDeltaDegrees = GetCurrentDeltaDegrees(currentDeltaPosition);

                // Set new rotation.
                horizontalRotation = downHorizontalRotation + currentDeltaDegrees.x;
                verticalRotation = downVerticalRotation + currentDeltaDegrees.y;

                // Apply axis rotation limit.
                ApplyAngleLimits(currentDeltaDegrees);
            }
        }

        /// <summary>
        /// Turns input into a multiplicative factor on targetDistance. Exactly two touches use the
        /// pinch; any other count uses the scroll wheel. With zoomSpeed 1, +0.5 gives 1/1.5, so 10
        /// becomes about 6.67, and -0.5 gives 1.5, so 10 becomes 15.
        /// </summary>
        private void ReadZoomInput()
        {
            // Simple pinch direction code for touch.
            float pinchDirection = 0;

            if (Input.touchCount == 2)
            {
                // Touch zoom.
                pinchDirection = PixelsToInches(pinchGesture.deltaPinchSize);
            }
            else
            {
                // Mouse zoom.
                pinchDirection = Input.GetAxis("Mouse ScrollWheel");
            }

            // No input leaves targetDistance untouched and skips the max-zoom-out notification.
            if (pinchDirection == 0.0f)
            {
                return;
            }

            if (pinchDirection > 0.0f)
            {
                pinchDirection = 1.0f / (1.0f + pinchDirection * zoomSpeed);
            }
            else if (pinchDirection < 0.0f)
            {
                pinchDirection = -pinchDirection;
                pinchDirection = 1.0f + pinchDirection * zoomSpeed;
            }

            targetDistance *= pinchDirection;

            // SceneCameraControl is told on every zooming frame that ends clamped at the maximum;
            // clamping at the minimum sends nothing.
            bool maxZoomOut = false;

            // Clamp distance if a limit is set.
            if (distanceLimit != null && targetDistance < distanceLimit.Min)
            {
                targetDistance = distanceLimit.Min;
            }
            else if (distanceLimit != null && targetDistance > distanceLimit.Max)
            {
                targetDistance = distanceLimit.Max;
                maxZoomOut = true;
            }
            else if (targetDistance < 0.0f)
            {
                targetDistance = 0.0f;
            }

            if (maxZoomOut)
            {
                SceneCameraControl.MaxZoomOutReachedInRotationalCamera();
            }
        }

        // Apply axis rotation limit.
        private void ApplyAngleLimits(Vector2 currentDeltaDegrees)
        {
            // Horizontal angle limits.
            if (horizontalAngleLimit != null)
            {
                // Left limit.
                if (currentDeltaDegrees.x < 0 && horizontalRotation < horizontalAngleLimit.Min)
                {
                    horizontalRotation = horizontalAngleLimit.Min;
                }

                // Right limit.
                if (currentDeltaDegrees.x > 0 && horizontalRotation > horizontalAngleLimit.Max)
                {
                    horizontalRotation = horizontalAngleLimit.Max;
                }
            }

            // Vertical angle limits.
            if (verticalAngleLimit != null)
            {
                // Top limit.
                if (currentDeltaDegrees.y < 0 && verticalRotation < verticalAngleLimit.Min)
                {
                    verticalRotation = verticalAngleLimit.Min;
                }

                // Bottom limit.
                if (currentDeltaDegrees.y > 0 && verticalRotation > verticalAngleLimit.Max)
                {
                    verticalRotation = verticalAngleLimit.Max;
                }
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
        /// WebGL assumes 96 pixels per inch, the editors use Screen.dpi and every other platform
        /// uses ScreenUtils.Dpi.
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
            else
            {
                return pixels / ScreenUtils.Dpi;
            }
        }

        /// <summary>
        /// Wraps into [0, 360): -30 gives -30 - 360 * floor(-0.083) = 330, and 725 gives 725 - 720
        /// = 5.
        /// </summary>
        private float ClampAngle(float angle)
        {
            if (angle < 0)
            {
                return angle - (360 * Mathf.Floor(angle / 360));
            }
            else if (angle >= 360)
            {
                return angle - (360 * (int)(angle / 360));
            }

            return angle;
        }

        /// <summary>
        /// Tries the angle as given, then wrapped into [0, 360), then that minus 360. With limit
        /// -40..40, 350 fails twice and -10 fits. If nothing fits, such as 180, it returns the
        /// midpoint 0 and sets angleChanged.
        /// </summary>
        private float AlignAngleToAngleLimit(float angle, Limit angleLimit, out bool angleChanged)
        {
            angleChanged = false;

            if (angleLimit == null)
            {
                return angle;
            }

            if (angle >= angleLimit.Min && angle <= angleLimit.Max)
            {
                return angle;
            }

            angle = ClampAngle(angle);

            if (angle >= angleLimit.Min && angle <= angleLimit.Max)
            {
                return angle;
            }

            angle -= 360.0f;

            if (angle >= angleLimit.Min && angle <= angleLimit.Max)
            {
                return angle;
            }

            angleChanged = true;
            return angleLimit.Min + ((angleLimit.Max - angleLimit.Min) / 2.0f);
        }
    }
}
