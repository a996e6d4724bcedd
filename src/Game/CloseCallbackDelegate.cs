namespace Game
{
	/// <summary>
	/// Called when a popup is closed.
	/// </summary>
	public delegate void CloseCallbackDelegate();
}
