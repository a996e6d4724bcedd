namespace UnityTools.Easing
{
	/// <summary>
	/// Easing curves (Robert Penner's equations), see EasingFunctions.
	/// </summary>
	public enum EasingType
	{
		Linear,
		InCubic,
		OutCubic,
		InOutCubic,
		InQuad,
		OutQuad,
		InOutQuad,
		OutElastic,
		InElastic,
		InOutElastic
	}

	/// <summary>
	/// Easing curve: value at time t of a change c from b that lasts d.
	/// </summary>
	public delegate float EasingFunction(float t, float b, float c, float d);
}
