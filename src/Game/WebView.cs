using System;

namespace Game
{
	/// <summary>
	/// Web view shown over a part of the screen.
	/// </summary>
	public abstract class WebView : IDisposable
	{
		/// <summary>
		/// Loads the URL and shows the web view.
		/// </summary>
		public abstract void Open(string url);

		/// <summary>
		/// Hides the web view.
		/// </summary>
		public abstract void Close();

		/// <summary>
		/// Sets the frame of the web view in screen points; -1 values recompute it from the area of the web view.
		/// </summary>
		public abstract void Resize(float x, float y, float width, float height);

		public abstract void Dispose();
	}
}
