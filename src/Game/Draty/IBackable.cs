namespace Game.Draty
{
	/// <summary>
	/// A screen of the game that handles the back button.
	/// </summary>
	public interface IBackable
	{
		/// <summary>
		/// Handles the back button; returns false when it was handled inside the game, true when the app may go back.
		/// </summary>
		bool Back();
	}
}
