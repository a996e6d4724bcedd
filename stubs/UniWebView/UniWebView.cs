// Stand-in for UniWebView (mobile web view plug-in): records and prints the URL it is given and reports the page finished; nothing renders.
using System;
using System.IO;
using UnityEngine;

public class UniWebView : MonoBehaviour
{
	public delegate void PageFinishedDelegate(UniWebView webView, int statusCode, string url);

	bool loadPending;

	/// <summary>Raised on the frame after Load: 200, or 404 for a file URL whose file is missing.</summary>
	[field: NonSerialized]
	public event PageFinishedDelegate OnPageFinished;

	/// <summary>Screen area of the view.</summary>
	public Rect Frame { get; set; }

	/// <summary>When set, UpdateFrame makes Frame cover this RectTransform on the screen.</summary>
	public RectTransform ReferenceRectTransform { get; set; }

	/// <summary>The last URL given to Load.</summary>
	public string Url { get; private set; }

	public void Load(string url)
	{
		Url = url;
		loadPending = true;
		Debug.Log("UniWebView: load " + url);
	}

	public void SetBackgroundColor(Color color)
	{
	}

	/// <summary>Sets Frame to the screen area of ReferenceRectTransform (origin top left, pixels).</summary>
	public void UpdateFrame()
	{
		if (ReferenceRectTransform == null)
			return;
		Vector3[] corners = new Vector3[4];
		ReferenceRectTransform.GetWorldCorners(corners);
		float xMin = Mathf.Min(corners[0].x, corners[2].x);
		float xMax = Mathf.Max(corners[0].x, corners[2].x);
		float yMin = Mathf.Min(corners[0].y, corners[2].y);
		float yMax = Mathf.Max(corners[0].y, corners[2].y);
		Frame = new Rect(xMin, Screen.height - yMax, xMax - xMin, yMax - yMin);
	}

	public void Show()
	{
	}

	public void Hide()
	{
	}

	void Update()
	{
		if (!loadPending)
			return;
		loadPending = false;
		int status = 200;
		Uri uri;
		if (Uri.TryCreate(Url, UriKind.Absolute, out uri) && uri.IsFile && !File.Exists(uri.LocalPath))
			status = 404;
		PageFinishedDelegate handler = OnPageFinished;
		if (handler != null)
			handler(this, status, Url);
	}
}

public static class UniWebViewHelper
{
	/// <summary>A file:// URL for a path under the app's StreamingAssets folder.</summary>
	public static string StreamingAssetURLForPath(string path)
	{
		string full = Path.GetFullPath(Path.Combine(Application.streamingAssetsPath, path)).Replace('\\', '/');
		return "file://" + (full.StartsWith("/") ? "" : "/") + full;
	}
}
