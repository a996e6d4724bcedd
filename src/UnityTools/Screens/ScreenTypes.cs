namespace UnityTools.Screens
{
	/// <summary>
	/// Called when a screen has been initialized.
	/// </summary>
	public delegate void ScreenInitializedDelegate();

	/// <summary>
	/// Direction of the screen switch animation.
	/// </summary>
	public enum AnimationDirection
	{
		RightToLeft,
		LeftToRight,
		TopDown,
		BottomUp
	}
}
