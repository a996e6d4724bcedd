namespace Game
{
  using UnityEngine;

  /// <summary>
  /// Shadow switch.
  /// </summary>
  public class ShadowSwitch : MonoBehaviour
  {
    /// <summary>
    /// Shadow distance.
    /// </summary>
    [SerializeField]
    private float shadowDistance = 70f;

    #region UNITY METHODS

    /// <summary>
    /// Start this instance.
    /// </summary>
    private void Start()
    {
      QualitySettings.shadowDistance = shadowDistance;
    } // Start

    #endregion // UNITY METHODS
  } // ShadowSwitch
} // Game
