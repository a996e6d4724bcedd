using UnityEngine;

namespace Game
{
	/// <summary>
	/// Web view of the mobile platforms (UniWebView) over the area of a RectTransform.
	/// </summary>
	public class MobileWebView : WebView
	{
		private RectTransform area;

		private UniWebView uniWebView;

		public MobileWebView(RectTransform area, bool blackBackground)
		{
			this.area = area;

			GameObject webViewObject = new GameObject("UniWebView");
			uniWebView = webViewObject.AddComponent<UniWebView>();
			uniWebView.SetBackgroundColor(blackBackground ? Color.black : Color.clear);

			Resize(-1f, -1f, -1f, -1f);
		}

		public override void Open(string url)
		{
			if (uniWebView != null)
			{
				uniWebView.Load(url);
				uniWebView.Show();
			}
		}

		public override void Close()
		{
			if (uniWebView != null)
			{
				uniWebView.Hide();
			}
		}

		public override void Resize(float x, float y, float width, float height)
		{
			if (uniWebView == null)
			{
				return;
			}

			if (x < 0 || y < 0 || width < 0 || height < 0)
			{
				// Frame follows the area
				uniWebView.ReferenceRectTransform = area;
				uniWebView.UpdateFrame();
			}
			else
			{
				uniWebView.ReferenceRectTransform = null;
				uniWebView.Frame = new Rect(x, y, width, height);
			}
		}

		public override void Dispose()
		{
			if (uniWebView != null)
			{
				Object.Destroy(uniWebView.gameObject);
				uniWebView = null;
			}
		}

		/// <summary>
		/// Closes and destroys every open UniWebView (before a scene is loaded).
		/// </summary>
		public static void CloseUniWebView()
		{
			foreach (UniWebView webView in Object.FindObjectsOfType<UniWebView>())
			{
				webView.Hide();
				Object.Destroy(webView.gameObject);
			}
		}
	}
}
