namespace UnityTools.Timers
{
	/// <summary>
	/// Called when a timer ticks.
	/// </summary>
	public delegate void TickDelegate();
}
