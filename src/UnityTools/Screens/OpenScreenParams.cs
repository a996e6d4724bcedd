namespace UnityTools.Screens
{
	/// <summary>
	/// Base class for screen params.
	/// </summary>
	public class OpenScreenParams
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="UnityTools.Screens.OpenScreenParams"/> class.
		/// </summary>
		/// <param name="screenName"></param>
		public OpenScreenParams(string screenName)
		{
			ScreenName = screenName;
		}

		/// <summary>
		/// Gets or sets the name of the screen.
		/// </summary>
		/// <value>The name of the screen.</value>
		public string ScreenName
		{
			get;
			set;
		}
	}
}
