namespace Game
{
  using System.Collections.Generic;
  using System.Text;
  using UnityTools.Easing;
  using UnityEngine;

  /// <summary>
  /// Scene camera control.
  /// </summary>
  public class SceneCameraControl : MonoBehaviour
  {
    /// <summary>
    /// Main camera setup.
    /// </summary>
    public CameraSetup mainCameraSetup;
    /// <summary>
    /// Move camera control component.
    /// </summary>
    private MoveCameraControl moveCameraControl;
    /// <summary>
    /// Gets the move camera control.
    /// </summary>
    /// <value>The move camera control.</value>
    public MoveCameraControl MoveCameraControl
    {
      get
      {
        if (moveCameraControl == null)
          moveCameraControl = GetComponent<MoveCameraControl>();
        return moveCameraControl;
      } // get
    } // MoveCameraControl
    /// <summary>
    /// Rotational camera control component.
    /// </summary>
    private RotationalCameraControl rotationalCameraControl;
    /// <summary>
    /// Gets the rotational camera control.
    /// </summary>
    /// <value>The rotational camera control.</value>
    public RotationalCameraControl RotationalCameraControl
    {
      get
      {
        if (rotationalCameraControl == null)
          rotationalCameraControl = GetComponent<RotationalCameraControl>();
        return rotationalCameraControl;
      } // get
    } // RotationalCameraControl
    /// <summary>
    /// Current camera setup.
    /// </summary>
    private CameraSetup currentCameraSetup;
    /// <summary>
    /// <c>true</c> if labels are visible.
    /// </summary>
    private bool labelsVisible;
    /// <summary>
    /// Camera animation easing.
    /// </summary>
    private FloatEasing cameraEasing;
    /// <summary>
    /// Camera source position.
    /// </summary>
    private Vector3 cameraSourcePosition;
    /// <summary>
    /// Camera source rotation.
    /// </summary>
    private Quaternion cameraSourceRotation;
    /// <summary>
    /// Location points manager component.
    /// </summary>
    private LocationPointsManager locationPointsManager;
    /// <summary>
    /// Gets the location points manager.
    /// </summary>
    /// <value>The location points manager.</value>
    public LocationPointsManager LocationPointsManager
    {
      get
      {
        if (locationPointsManager == null)
          locationPointsManager = FindObjectOfType<LocationPointsManager>();
        return locationPointsManager;
      } // get
    } // LocationPointsManager
    /// <summary>
    /// Original camera position of the rotational controller.
    /// </summary>
    private Vector3 originalMainCameraPosition;
    /// <summary>
    /// <c>true</c> if the main camera has animation data.
    /// </summary>
    private bool mainCameraHasData;
    /// <summary>
    /// Vertical position of the camera in the main scene.
    /// </summary>
    private float mainCameraVerticalPosition;
    /// <summary>
    /// Horizontal position of the camera in the main scene.
    /// </summary>
    private float mainCameraHorizontalPosition;
    /// <summary>
    /// Distance between the camera and the target in the main scene.
    /// </summary>
    private float mainCameraDistance;
    /// <summary>
    /// <c>true</c> if the target camera will be used.
    /// </summary>
    private bool useTargets;
    /// <summary>
    /// Target position used in the sub-scene camera setup.
    /// </summary>
    private Vector3 targetPosition;
    /// <summary>
    /// Target rotation used in the sub-scene camera setup.
    /// </summary>
    private Quaternion targetRotation;

    #region Public set of methods

    /// <summary>
    /// Animates to camera setup.
    /// </summary>
    /// <param name="cameraSetup">Camera setup.</param>
    /// <param name="labelsVisible">If set to <c>true</c> labels are visible.</param>
    public void AnimateToCameraSetup(CameraSetup cameraSetup, bool labelsVisible = true)
    {
      useTargets = false;

      // Leaving the main setup stores the current pose and orbit values in it, so returning lands
      // on the view the user left rather than the default one. This overwrites
      // mainCameraSetup.cameraPosition, which is why Start keeps the original position separately.
      if (currentCameraSetup != null && currentCameraSetup == mainCameraSetup)
      {
        currentCameraSetup.cameraPosition.position = transform.position;
        currentCameraSetup.cameraPosition.rotation = transform.rotation;
        mainCameraHasData = true;
        mainCameraVerticalPosition = RotationalCameraControl.VerticalRotation;
        mainCameraHorizontalPosition = RotationalCameraControl.HorizontalRotation;
        mainCameraDistance = RotationalCameraControl.Distance;
      } // if

      SetTitleFromCameraSetup(cameraSetup);
      SetDescriptionFromCameraSetup(cameraSetup);
      // The content id stays empty for the whole transition and is set again on arrival.
      SetContentIdFromCameraSetup(null);
      currentCameraSetup = cameraSetup;

      this.labelsVisible = labelsVisible;

      RotationalCameraControl.ZoomEnabled = false;
      RotationalCameraControl.RotationEnabled = false;

      if (MoveCameraControl != null)
      {
        MoveCameraControl.enabled = false;
        MoveCameraControl.Active = false;
      } // if

      // For a sub-scene, the end pose is found by setting the rotational control up for the new
      // setup and aiming at its sliding target. The transform is then put back so the easing
      // starts from where the camera is now; without that, the camera would jump to the end pose
      // in one frame.
      if (currentCameraSetup != mainCameraSetup)
      {
        Vector3 tmpPosition = transform.position;
        Quaternion tmpRotation = transform.rotation;

        PreActivateUserControl(cameraSetup);
        RotationalCameraControl.ComputeCurrentPosition();
        Vector3 tmpSlidingTarget = RotationalCameraControl.SlidingTarget;
        // Turned off right after PreActivateUserControl enabled it, so it cannot move the camera
        // while the easing runs; ActiveUserControl enables it again on arrival.
        RotationalCameraControl.enabled = false;
        transform.LookAt(tmpSlidingTarget);
        targetPosition = transform.position;
        targetRotation = transform.rotation;
        transform.position = tmpPosition;
        transform.rotation = tmpRotation;
        useTargets = true;
      } // if

      if (!labelsVisible && LocationPointsManager != null)
        LocationPointsManager.HideLabels();

      // Captured after the transform was restored, so this is the pose the easing starts from.
      cameraSourcePosition = transform.position;
      cameraSourceRotation = transform.rotation;

      // The value runs from 0 to 1 with a cubic ease-out and is used as the interpolation factor
      // each frame.
      cameraEasing = new FloatEasing(0f, 1f, 1f, EasingType.OutCubic);
    } // AnimateToCameraSetup

    /// <summary>
    /// Animates to main camera setup.
    /// </summary>
    public void AnimateToMainCameraSetup()
    {
      // AnimateToCameraSetup does not set the detail scene name, so it is set here straight away
      // for the main setup; other setups get theirs on arrival.
      SetDetailSceneNameFromCameraSetup(mainCameraSetup);
      AnimateToCameraSetup(mainCameraSetup, true);
    } // AnimateToMainCameraSetup

    /// <summary>
    /// Invoked when the maximum zoom camera is reached.
    /// </summary>
    public void MaxZoomOutReachedInRotationalCamera()
    {
      if (currentCameraSetup != null && currentCameraSetup != mainCameraSetup)
        AnimateToMainCameraSetup();
    } // MaxZoomOutReachedInRotationalCamera

    /// <summary>
    /// Invoked when the user want to go from current scene.
    /// </summary>
    /// <returns><c>true</c> if it is processed here, <c>false</c> otherwise.</returns>
    public bool Back()
    {
      // Returns false at the main setup so the caller can handle the back action itself.
      if (currentCameraSetup != null && currentCameraSetup != mainCameraSetup)
      {
        AnimateToMainCameraSetup();
        return true;
      } // if
      else
        return false;
    } // Back
    #endregion // Public set of methods
    #region Unity methods

    /// <summary>
    /// Start this instance.
    /// </summary>
    private void Start()
    {
      // Saved before any transition can overwrite mainCameraSetup.cameraPosition; the main setup's
      // limits are always measured from this default pose.
      originalMainCameraPosition = mainCameraSetup.cameraPosition.position;
      ActiveUserControl(mainCameraSetup);
    } // Start

    /// <summary>
    /// Update this instance.
    /// </summary>
    private void Update()
    {
      // Escape is handled here only when there is no App instance.
      if (App.Instance == null && Input.GetKeyDown(KeyCode.Escape) && currentCameraSetup != null && currentCameraSetup != mainCameraSetup)
        AnimateToMainCameraSetup();

      ProcessCameraEasing();
    } // Update

    #endregion // Unity methods

    /// <summary>
    /// Processes the camera easing.
    /// </summary>
    private void ProcessCameraEasing()
    {
      if (cameraEasing != null)
      {
        if (cameraEasing.Update())
        {
          // Sub-scene transitions ease to the precomputed pose; the main setup eases to the pose
          // stored in its cameraPosition.
          if (useTargets)
          {
            // Vector3.Slerp treats positions as directions from the world origin, so the camera
            // follows an arc around the origin with its distance from it interpolated, not a
            // straight line.
            transform.position = Vector3.Slerp(cameraSourcePosition, targetPosition, cameraEasing.Value);
            transform.rotation = Quaternion.Slerp(cameraSourceRotation, targetRotation, cameraEasing.Value);
          }
          else
          {
            transform.position = Vector3.Slerp(cameraSourcePosition, currentCameraSetup.cameraPosition.position, cameraEasing.Value);
            transform.rotation = Quaternion.Slerp(cameraSourceRotation, currentCameraSetup.cameraPosition.rotation, cameraEasing.Value);
          } // if else

          // Labels follow the moving camera on every frame of the easing.
          if (LocationPointsManager != null)
            LocationPointsManager.UpdateLabels();
        } // if
        else
        {
          // Cleared so the arrival steps below run only once per transition.
          cameraEasing = null;

          // User control is given back only after the easing has finished.
          ActiveUserControl(currentCameraSetup);

          if (labelsVisible && LocationPointsManager != null)
            LocationPointsManager.ShowLabels();
        } // if else
      } // if
    } // ProcessCameraEasing

    /// <summary>
    /// Pre-activares for the specified cameraSetup the user control.
    /// </summary>
    /// <param name="cameraSetup">Camera setup.</param>
    private void PreActivateUserControl(CameraSetup cameraSetup)
    {
      // For the main setup this first Init uses the default pose, so the distance and angle limits
      // below are centred on it; the saved orbit values are applied afterwards by the second Init.
      if (cameraSetup == mainCameraSetup)
        RotationalCameraControl.Init(cameraSetup.cameraTarget.position, originalMainCameraPosition, cameraSetup.targetMoveUpLimit, cameraSetup.targetMoveDownLimit);
      else
        RotationalCameraControl.Init(cameraSetup.cameraTarget.position, cameraSetup.cameraPosition.position, cameraSetup.targetMoveUpLimit, cameraSetup.targetMoveDownLimit);

      float zoomOut = cameraSetup.zoomOut;
      // On phones the zoom-out range is five times the configured value, e.g. zoomOut 2 gives 10.
      // A value of -1 becomes -5 and still switches the limit off.
      if (App.Phone)
        zoomOut = zoomOut + cameraSetup.zoomOut * 4f;

      // Any value of -1 or lower switches the limit off. Example: Distance 10, zoomIn 3, zoomOut 2
      // gives a range of 7 to 12.
      if (cameraSetup.zoomIn > -1f && zoomOut > -1f)
        RotationalCameraControl.DistanceLimit = new Limit(RotationalCameraControl.Distance - cameraSetup.zoomIn, RotationalCameraControl.Distance + zoomOut);
      else
        RotationalCameraControl.DistanceLimit = null;

      // Bounds are relative to the current rotation, e.g. rotation 40 with 30 left and 20 right
      // gives 10 to 60 degrees.
      if (cameraSetup.degreesLeft > -1f && cameraSetup.degreesRight > -1f)
        RotationalCameraControl.HorizontalAngleLimit = new Limit(RotationalCameraControl.HorizontalRotation - cameraSetup.degreesLeft, RotationalCameraControl.HorizontalRotation + cameraSetup.degreesRight);
      else
        RotationalCameraControl.HorizontalAngleLimit = null;

      // The lower bound uses degreesDown and the upper one degreesUp.
      if (cameraSetup.degreesUp > -1f && cameraSetup.degreesDown > -1f)
        RotationalCameraControl.VerticalAngleLimit = new Limit(RotationalCameraControl.VerticalRotation - cameraSetup.degreesDown, RotationalCameraControl.VerticalRotation + cameraSetup.degreesUp);
      else
        RotationalCameraControl.VerticalAngleLimit = null;

      // Runs after the limits are set, so restoring the saved rotation and distance does not shift
      // the limits with them.
      if (cameraSetup == mainCameraSetup)
      {
        if (mainCameraHasData)
          RotationalCameraControl.Init(cameraSetup.cameraTarget.position, cameraSetup.cameraPosition.position, cameraSetup.targetMoveUpLimit, cameraSetup.targetMoveDownLimit, mainCameraVerticalPosition, mainCameraHorizontalPosition, mainCameraDistance);
        else
          RotationalCameraControl.Init(cameraSetup.cameraTarget.position, cameraSetup.cameraPosition.position, cameraSetup.targetMoveUpLimit, cameraSetup.targetMoveDownLimit);
      } // if

      RotationalCameraControl.RestartInput();
      RotationalCameraControl.RotationEnabled = true;
      RotationalCameraControl.ZoomEnabled = true;
      RotationalCameraControl.enabled = true;

      if (MoveCameraControl != null)
      {
        MoveCameraControl.enabled = false;
        MoveCameraControl.Active = false;
      } // if
    } // PreActivateUserControl

    /// <summary>
    /// Actives the user control.
    /// </summary>
    /// <param name="cameraSetup">Camera setup.</param>
    private void ActiveUserControl(CameraSetup cameraSetup)
    {
      // Reported only on WebGL and only for setups without a detail scene name.
      if (string.IsNullOrEmpty(cameraSetup.detailSceneName) && Application.platform == RuntimePlatform.WebGLPlayer)
        App.StatsPage("scenes/" + CanonizeUrl(cameraSetup.title));

      currentCameraSetup = cameraSetup;

      SetTitleFromCameraSetup(cameraSetup);
      SetDescriptionFromCameraSetup(cameraSetup);
      SetDetailSceneNameFromCameraSetup(cameraSetup);
      StartGame(cameraSetup);
      SetContentIdFromCameraSetup(cameraSetup);

      // Repeats the pose and limit setup of PreActivateUserControl; a change to one should be made
      // in the other too, or the pose the easing ends on will not match the pose user control
      // starts from.
      if (cameraSetup == mainCameraSetup)
        RotationalCameraControl.Init(cameraSetup.cameraTarget.position, originalMainCameraPosition, cameraSetup.targetMoveUpLimit, cameraSetup.targetMoveDownLimit);
      else
        RotationalCameraControl.Init(cameraSetup.cameraTarget.position, cameraSetup.cameraPosition.position, cameraSetup.targetMoveUpLimit, cameraSetup.targetMoveDownLimit);

      float zoomOut = cameraSetup.zoomOut;
      if (App.Phone)
        zoomOut = zoomOut + cameraSetup.zoomOut * 4f;

      if (cameraSetup.zoomIn > -1f && zoomOut > -1f)
        RotationalCameraControl.DistanceLimit = new Limit(RotationalCameraControl.Distance - cameraSetup.zoomIn, RotationalCameraControl.Distance + zoomOut);
      else
        RotationalCameraControl.DistanceLimit = null;

      if (cameraSetup.degreesLeft > -1f && cameraSetup.degreesRight > -1f)
        RotationalCameraControl.HorizontalAngleLimit = new Limit(RotationalCameraControl.HorizontalRotation - cameraSetup.degreesLeft, RotationalCameraControl.HorizontalRotation + cameraSetup.degreesRight);
      else
        RotationalCameraControl.HorizontalAngleLimit = null;

      if (cameraSetup.degreesUp > -1f && cameraSetup.degreesDown > -1f)
        RotationalCameraControl.VerticalAngleLimit = new Limit(RotationalCameraControl.VerticalRotation - cameraSetup.degreesDown, RotationalCameraControl.VerticalRotation + cameraSetup.degreesUp);
      else
        RotationalCameraControl.VerticalAngleLimit = null;

      if (cameraSetup == mainCameraSetup)
      {
        if (mainCameraHasData)
          RotationalCameraControl.Init(cameraSetup.cameraTarget.position, cameraSetup.cameraPosition.position, cameraSetup.targetMoveUpLimit, cameraSetup.targetMoveDownLimit, mainCameraVerticalPosition, mainCameraHorizontalPosition, mainCameraDistance);
        else
          RotationalCameraControl.Init(cameraSetup.cameraTarget.position, cameraSetup.cameraPosition.position, cameraSetup.targetMoveUpLimit, cameraSetup.targetMoveDownLimit);
      } // if

      RotationalCameraControl.RestartInput();
      RotationalCameraControl.RotationEnabled = true;
      RotationalCameraControl.ZoomEnabled = true;
      RotationalCameraControl.enabled = true;

      if (MoveCameraControl != null)
      {
        MoveCameraControl.enabled = false;
        MoveCameraControl.Active = false;
      } // if

      // A setup with useMoveCamera hands control to MoveCameraControl from the current pose and
      // leaves the rotational control disabled.
      if (cameraSetup.useMoveCamera && MoveCameraControl != null)
      {
        RotationalCameraControl.enabled = false;
        MoveCameraControl.enabled = true;
        MoveCameraControl.ActiveFromCurrentPosition();
      } // if
    } // ActiveUserControl

    /// <summary>
    /// Starts the game.
    /// </summary>
    /// <param name="cameraSetup">Camera setup.</param>
    private void StartGame(CameraSetup cameraSetup)
    {
      // Nothing is loaded when the setup has no game name or when no App instance exists.
      if (cameraSetup != null && !string.IsNullOrEmpty(cameraSetup.gameName) && App.Instance != null)
        App.Instance.LoadScene(cameraSetup.gameName, true);
    } // StartGame

    /// <summary>
    /// Sets the title from camera setup.
    /// </summary>
    /// <param name="cameraSetup">Camera setup.</param>
    private void SetTitleFromCameraSetup(CameraSetup cameraSetup)
    {
      MainScreen.SetTitle(cameraSetup.title);
    } // SetTitleFromCameraSetup
    
    /// <summary>
    /// Sets the description from camera setup.
    /// </summary>
    /// <param name="cameraSetup">Camera setup.</param>
    private void SetDescriptionFromCameraSetup(CameraSetup cameraSetup)
    {
      MainScreen.ShowInfoText(cameraSetup.description, false);
    } // SetDescriptionFromCameraSetup

    /// <summary>
    /// Sets the detail scene name from camera setup.
    /// </summary>
    /// <param name="cameraSetup">Camera setup.</param>
    private void SetDetailSceneNameFromCameraSetup(CameraSetup cameraSetup)
    {
      MainScreen.SetDetailSceneName(cameraSetup.detailSceneName);
    } // SetDetailSceneNameFromCameraSetup

    /// <summary>
    /// Sets the content id from camera setup.
    /// </summary>
    /// <param name="cameraSetup">Camera setup.</param>
    private void SetContentIdFromCameraSetup(CameraSetup cameraSetup)
    {
      // A null setup clears the content id with an empty string.
      if (cameraSetup == null)
        MainScreen.SetContentId(string.Empty);
      else
        MainScreen.SetContentId(cameraSetup.contentId);
    } // SetContentIdFromCameraSetup

    /// <summary>
    /// Canonize input.
    /// </summary>
    /// <returns>The canonize.</returns>
    /// <param name="input">Input.</param>
    private static string CanonizeUrl(string input)
    {
      // Lower-casing first means the map below needs only lower-case letters. A null input throws
      // here.
      input = input.ToLower();

      // Must run before spaces become hyphens, otherwise "a / b" would become "a-/-b"; with this
      // order "Main Hall / Entry" becomes "main-hall/entry".
      input = input.Replace(" / ", "/");
      input = input.Replace(' ', '-');

      Dictionary<char, char> tmpReplaceMap = new Dictionary<char, char>();

      tmpReplaceMap.Add('ě', 'e');
      tmpReplaceMap.Add('š', 's');
      tmpReplaceMap.Add('č', 'c');
      tmpReplaceMap.Add('ř', 'r');
      tmpReplaceMap.Add('ž', 'z');
      tmpReplaceMap.Add('ý', 'y');
      tmpReplaceMap.Add('á', 'a');
      tmpReplaceMap.Add('í', 'i');
      tmpReplaceMap.Add('é', 'e');
      tmpReplaceMap.Add('ó', 'o');
      tmpReplaceMap.Add('ů', 'u');
      tmpReplaceMap.Add('ú', 'u');
      tmpReplaceMap.Add('ť', 't');
      tmpReplaceMap.Add('ď', 'd');
      tmpReplaceMap.Add('ň', 'n');
      
      StringBuilder result = new StringBuilder(input);

      // Characters not in the map pass through unchanged, e.g. "sál" becomes "sal".
      for (int i = 0; i < result.Length; i++)
      {
        if (tmpReplaceMap.ContainsKey(result[i]))
          result[i] = tmpReplaceMap[result[i]];
      } // for

      return result.ToString();
    } // CanonizeUrl
  } // SceneCameraControl
} // Game
