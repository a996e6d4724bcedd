namespace Game
{
  using UnityEngine;

  /// <summary>
  /// Processes a two finger gesture and generates events with gesture parameters.
  /// </summary>
  public class TwoFingerGesture : MonoBehaviour
  {
    #region Public interface

    /// <summary>
    /// Delegate of the started event.
    /// </summary>
    public event GestureStartedDelegate Started;

    /// <summary>
    /// Delegate of the ended event.
    /// </summary>
    public event GestureEndedDelegate Ended;

    /// <summary>
    /// Delegate of the moved event.
    /// </summary>
    public event GestureMovedDelegate Moved;

    /// <summary>
    /// Gets the state.
    /// </summary>
    /// <value>The state.</value>
    public TwoFingerGestureState State
    {
      get
      {
        return state;
      } // get
    } // State

    /// <summary>
    /// Gettes the initial pinch center.
    /// </summary>
    /// <value>The initial pinch center.</value>
    public Vector2 InitialPinchCenter
    {
      get
      {
        return initialPinchCenter;
      } // get
    } // InitialPinchCenter

    /// <summary>
    /// Gettes the pinch center.
    /// </summary>
    /// <value>The pinch center.</value>
    public Vector2 PinchCenter
    {
      get
      {
        return pinchCenter;
      } // get
    } // PinchCenter

    /// <summary>
    /// Gettes the delta pinch center.
    /// </summary>
    /// <value>The delta pinch center.</value>
    public Vector2 DeltaPinchCenter
    {
      get
      {
        return deltaPinchCenter;
      } // get
    } // DeltaPinchCenter

    /// <summary>
    /// Gets the total delta pinch center.
    /// </summary>
    /// <value>The total delta pinch center.</value>
    public Vector2 TotalDeltaPinchCenter
    {
      get
      {
        return totalDeltaPinchCenter;
      } // get
    } // TotalDeltaPinchCenter

    /// <summary>
    /// Gettes the initial pinch size.
    /// </summary>
    /// <value>The initial pinch size.</value>
    public float InitialPinchSize
    {
      get
      {
        return initialPinchSize;
      } // get
    } // InitialPinchSize

    /// <summary>
    /// Gettes the pinch size.
    /// </summary>
    /// <value>The pinch size.</value>
    public float PinchSize
    {
      get
      {
        return pinchSize;
      } // get
    } // PinchSize

    /// <summary>
    /// Gettes the delta pinch size.
    /// </summary>
    /// <value>The delta pinch size.</value>
    public float DeltaPinchSize
    {
      get
      {
        return deltaPinchSize;
      } // get
    } // DeltaPinchSize

    /// <summary>
    /// Gets the total delta pinch size.
    /// </summary>
    /// <value>The total delta pinch size.</value>
    public float TotalDeltaPinchSize
    {
      get
      {
        return totalDeltaPinchSize;
      } // get
    } // TotalDeltaPinchSize

    /// <summary>
    /// Gettes the initial angle.
    /// </summary>
    /// <value>The initial angle.</value>
    public float InitialAngle
    {
      get
      {
        return initialAngle;
      } // get
    } // InitialAngle

    /// <summary>
    /// Gets the angle.
    /// </summary>
    /// <value>The angle.</value>
    public float Angle
    {
      get
      {
        return angle;
      } // get
    } // Angle

    /// <summary>
    /// Gettes the delta angle.
    /// </summary>
    /// <value>The delta angle.</value>
    public float DeltaAngle
    {
      get
      {
        return deltaAngle;
      } // get
    } // DeltaAngle

    /// <summary>
    /// Gets the total delta angle.
    /// </summary>
    /// <value>The total delta angle.</value>
    public float TotalDeltaAngle
    {
      get
      {
        return totalDeltaAngle;
      } // get
    } // TotalDeltaAngle

    #endregion // Public interface

    #region UnityEngine

    /// <summary>
    /// Update the component.
    /// </summary>
    private void Update()
    {
      ProcessTouches();
    } // Update

    #endregion // UnityEngine

    #region Private member

    /// <summary>
    /// The state.
    /// </summary>
    private TwoFingerGestureState state;

    /// <summary>
    /// The initial pinch center.
    /// </summary>
    private Vector2 initialPinchCenter;

    /// <summary>
    /// The pinch center.
    /// </summary>
    private Vector2 pinchCenter;

    /// <summary>
    /// The delta pinch center.
    /// </summary>
    private Vector2 deltaPinchCenter;

    /// <summary>
    /// The total delta pinch center.
    /// </summary>
    private Vector2 totalDeltaPinchCenter;

    /// <summary>
    /// The initial pinch size.
    /// </summary>
    private float initialPinchSize;

    /// <summary>
    /// The pinch size.
    /// </summary>
    private float pinchSize;

    /// <summary>
    /// The delta pinch size.
    /// </summary>
    private float deltaPinchSize;

    /// <summary>
    /// The total delta pinch size.
    /// </summary>
    private float totalDeltaPinchSize;

    /// <summary>
    /// The initial angle.
    /// </summary>
    private float initialAngle;

    /// <summary>
    /// The angle.
    /// </summary>
    private float angle;

    /// <summary>
    /// The delta angle.
    /// </summary>
    private float deltaAngle;

    /// <summary>
    /// The total delta angle.
    /// </summary>
    private float totalDeltaAngle;

    /// <summary>
    /// The first touch finger identifier.
    /// </summary>
    private int touch1FingerId = -1;

    /// <summary>
    /// The second touch finger identifier.
    /// </summary>
    private int touch2FingerId = -1;

    /// <summary>
    /// The last pinch size.
    /// </summary>
    private float lastPinchSize;

    /// <summary>
    /// The last pinch center.
    /// </summary>
    private Vector2 lastPinchCenter;

    /// <summary>
    /// The last angle.
    /// </summary>
    private float lastAngle;

    /// <summary>
    /// Processes the touches.
    /// </summary>
    private void ProcessTouches()
    {
      // One touch. If touch end/cancel, reset.
      if (Input.touchCount == 1)
      {
        // With one finger down, values are reset only when that finger lifts; other phases leave
        // the state and values as they were.
        Touch tmpTouch = Input.touches[0];
        if (tmpTouch.phase == TouchPhase.Ended || tmpTouch.phase == TouchPhase.Canceled)
        {
          // Both slots are freed so the next pair of touches is assigned afresh.
          touch1FingerId = -1;
          touch2FingerId = -1;
          state = TwoFingerGestureState.Inactive;
          ResetValues();
        } // if
      } // if

      // Two touches.
      else if (Input.touchCount >= 2)
        ProcessDoubleTouch();

      // Something else, out of range.
      else
      {
        // With no touches the values are reset, but the finger ids are kept.
        state = TwoFingerGestureState.Inactive;
        ResetValues();
      } // else
    } // ProcessTouches

    /// <summary>
    /// Gets the touch1.
    /// </summary>
    /// <returns>The touch1.</returns>
    private Touch GetTouch1()
    {
      // An unassigned slot takes the first touch not already held by the other slot.
      if (touch1FingerId == -1)
      {
        for (int i = 0; i < Input.touchCount; ++i)
        {
          if (touch2FingerId == -1)
          {
            touch1FingerId = Input.touches[i].fingerId;
            return Input.touches[i];
          } // if
          else if (touch2FingerId != Input.touches[i].fingerId)
          {
            touch1FingerId = Input.touches[i].fingerId;
            return Input.touches[i];
          } // else if
        } // for
      } // if
      else
      {
        for (int i = 0; i < Input.touchCount; ++i)
        {
          if (touch1FingerId == Input.touches[i].fingerId)
            return Input.touches[i];
        } // for
      } // if else

      // If the tracked finger is not found, the first touch is returned and the stored id is left
      // unchanged.
      return Input.touches[0];
    } // GetTouch1

    /// <summary>
    /// Gets the touch2.
    /// </summary>
    /// <returns>The touch2.</returns>
    private Touch GetTouch2()
    {
      if (touch2FingerId == -1)
      {
        for (int i = 0; i < Input.touchCount; ++i)
        {
          if (touch1FingerId == -1)
          {
            touch2FingerId = Input.touches[i].fingerId;
            return Input.touches[i];
          } // if
          else if (touch1FingerId != Input.touches[i].fingerId)
          {
            touch2FingerId = Input.touches[i].fingerId;
            return Input.touches[i];
          } // else if
        } // for
      } // if
      else
      {
        for (int i = 0; i < Input.touchCount; ++i)
        {
          if (touch2FingerId == Input.touches[i].fingerId)
            return Input.touches[i];
        } // for
      } // if else

      return Input.touches[0];
    } // GetTouch2

    /// <summary>
    /// Processes the double touch by two fingers.
    /// </summary>
    private void ProcessDoubleTouch()
    {
      // Touch1 is resolved first, so on a fresh gesture it takes the earliest unclaimed touch and
      // touch2 the next one.
      Touch tmpTouch1 = GetTouch1();
      Touch tmpTouch2 = GetTouch2();

      // Pinch size.
      pinchSize = (tmpTouch1.position - tmpTouch2.position).magnitude;

      // Angle.
      angle = ComputeAngleFromTouches(tmpTouch1, tmpTouch2);

      // Pinch center.
      Vector2 tmpDiff = tmpTouch2.position - tmpTouch1.position;
      // Midpoint of the two touches.
      pinchCenter = tmpTouch1.position + 0.5f * tmpDiff;

      // If one is new...
      if (tmpTouch1.phase == TouchPhase.Began || tmpTouch2.phase == TouchPhase.Began)
      {
        // New start of the pinch.
        initialPinchSize = pinchSize;
        // A new finger restarts the gesture. That frame is not Moved or Stationary for the new
        // finger, so its deltas are zero and it only seeds the last values used by the next frame.
        initialPinchCenter = pinchCenter;
        initialAngle = angle;
        state = TwoFingerGestureState.Active;
        OnStarted();
      } // if

      // If fingers moved...
      if ((tmpTouch1.phase == TouchPhase.Moved || tmpTouch1.phase == TouchPhase.Stationary) && (tmpTouch2.phase == TouchPhase.Moved || tmpTouch2.phase == TouchPhase.Stationary))
      {
        // Per-frame change against the values kept from the previous processed frame.
        deltaPinchSize = pinchSize - lastPinchSize;
        deltaPinchCenter = pinchCenter - lastPinchCenter;
        deltaAngle = angle - lastAngle;

        // correct angle increments
        if (Mathf.Abs(deltaAngle) > 180f)
        {
          // Keeps the step within -180 to 180 across the 0/360 wrap, e.g. going from 350 to 10
          // degrees gives -340, corrected to +20.
          if (deltaAngle < 0)
            deltaAngle += 360f;
          else if (deltaAngle > 0)
            deltaAngle -= 360f;
        } // if

        // Moved fires only when both fingers are Moved or Stationary, never on Began, Ended or
        // Canceled frames.
        OnMoved();
      } // if
      else
      {
        // Deltas are zeroed on other frames so the totals below do not jump.
        deltaPinchSize = 0f;
        deltaPinchCenter = Vector2.zero;
        deltaAngle = 0f;
      } // if else

      // Totals are cleared only by ResetValues, not when the gesture restarts on Began.
      totalDeltaPinchSize += deltaPinchSize;
      totalDeltaPinchCenter += deltaPinchCenter;
      totalDeltaAngle += deltaAngle;

      // Keep differences by next update.
      lastPinchSize = pinchSize;
      lastPinchCenter = pinchCenter;
      lastAngle = angle;

      // The gesture ends as soon as either finger lifts; only the lifted finger's slot is freed,
      // so the remaining finger keeps its slot.
      bool tmpEnd = false;

      // If one id out...
      if (tmpTouch1.phase == TouchPhase.Ended || tmpTouch1.phase == TouchPhase.Canceled)
      {
        touch1FingerId = -1;
        tmpEnd = true;
      } // if
      if (tmpTouch2.phase == TouchPhase.Ended || tmpTouch2.phase == TouchPhase.Canceled)
      {
        touch2FingerId = -1;
        tmpEnd = true;
      } // if

      if (tmpEnd)
      {
        state = TwoFingerGestureState.Inactive;
        // Raised before ResetValues so handlers can still read the final values.
        OnEnded();
        ResetValues();
      } // if
    } // ProcessDoubleTouch

    /// <summary>
    /// Resets the values.
    /// </summary>
    private void ResetValues()
    {
      lastAngle = 0f;
      lastPinchSize = 0f;
      lastPinchCenter = Vector2.zero;

      pinchCenter = Vector2.zero;
      deltaPinchCenter = Vector2.zero;
      totalDeltaPinchCenter = Vector2.zero;

      initialPinchCenter = Vector2.zero;
      initialPinchSize = 0f;
      pinchSize = 0f;
      deltaPinchSize = 0f;
      totalDeltaPinchSize = 0f;

      initialAngle = 0f;
      angle = 0f;
      deltaAngle = 0f;
      totalDeltaAngle = 0f;
    } // ResetValues

    /// <summary>
    /// Computes the angle from two touches.
    /// </summary>
    /// <returns>The angle from touches.</returns>
    /// <param name="touch1">Touch1.</param>
    /// <param name="touch2">Touch2.</param>
    private float ComputeAngleFromTouches(Touch touch1, Touch touch2)
    {
      // Angle of the line from touch1 to touch2, measured clockwise from screen up: up is 0, right
      // 90, down 180, left 270.
      return ComputeAngle(new Vector2(0f, 1f), touch2.position - touch1.position);
    } // ComputeAngleFromTouches

    /// <summary>
    /// Computes the angle.
    /// </summary>
    /// <returns>The angle.</returns>
    /// <param name="v1">V1.</param>
    /// <param name="v2">V2.</param>
    private float ComputeAngle(Vector2 v1, Vector2 v2)
    {
      // With v1 = (0, 1) these reduce to v2.x and v2.y, so the result is atan2(v2.x, v2.y).
      float tmpCrossZ = v2.x * v1.y - v1.x * v2.y;
      float tmpDotProd = v2.x * v1.x + v2.y * v1.y;
      float tmpAngle = Mathf.Atan2(tmpCrossZ, tmpDotProd);

      tmpAngle = (tmpAngle * Mathf.Rad2Deg) % 360;

      // Atan2 gives -180 to 180 degrees, so only negatives need shifting; e.g. -90 becomes 270,
      // keeping the result in [0, 360).
      if (tmpAngle < 0)
        return 360 + tmpAngle;
      else
        return tmpAngle;
    } // ComputeAngle

    /// <summary>
    /// Raises the started event.
    /// </summary>
    private void OnStarted()
    {
      // Copied to a local so a handler removed between the check and the call cannot leave a null
      // delegate to invoke.
      GestureStartedDelegate tmpStarted = Started;
      if (tmpStarted != null)
        tmpStarted(this);
    } // OnStarted

    /// <summary>
    /// Raises the ended event.
    /// </summary>
    private void OnEnded()
    {
      GestureEndedDelegate tmpEnded = Ended;
      if (tmpEnded != null)
        tmpEnded(this);
    } // OnEnded

    /// <summary>
    /// Raises the moved event.
    /// </summary>
    private void OnMoved()
    {
      GestureMovedDelegate tmpMoved = Moved;
      if (tmpMoved != null)
        tmpMoved(this);
    } // OnMoved
    #endregion // Private member
  } // TwoFingerGesture
} // Game
