namespace UnityTools.UI.Navigation
{
	/// <summary>
	/// Called when a tab bar button is clicked.
	/// </summary>
	public delegate void TabBarButtonClickedDelegate(string buttonId);
}
