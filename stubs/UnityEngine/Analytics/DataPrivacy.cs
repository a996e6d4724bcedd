// Stand-in for UnityEngine.Analytics.DataPrivacy (Unity Analytics data-privacy plug-in, an online service): answers a
// fixed local placeholder URL on the next frame, as the real request answers later on the main thread.
using System;

namespace UnityEngine.Analytics
{
	public static class DataPrivacy
	{
		/// <summary>The URL that FetchPrivacyUrl answers.</summary>
		const string PrivacyUrl = "http://localhost/data-privacy";

		public static void FetchPrivacyUrl(Action<string> success, Action<string> failure = null)
		{
			string url = PrivacyUrl;
			Engine.Post(() =>
			{
				if (!string.IsNullOrEmpty(url))
				{
					if (success != null)
						success(url);
				}
				else if (failure != null)
					failure("no privacy URL");
			});
		}
	}
}
