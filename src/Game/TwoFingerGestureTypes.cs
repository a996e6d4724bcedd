/*
 * Two-state gesture status, plus callback signatures for start, move and end, each taking the
 * TwoFingerGesture.
 */
namespace Game
{
	/// <summary>
	/// State of a TwoFingerGesture.
	/// </summary>
	public enum TwoFingerGestureState
	{
		Inactive,
		Active
	}

	public delegate void GestureStartedDelegate(TwoFingerGesture gesture);

	public delegate void GestureMovedDelegate(TwoFingerGesture gesture);

	public delegate void GestureEndedDelegate(TwoFingerGesture gesture);
}
