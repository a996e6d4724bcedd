// Stand-in for UnityEngine.Analytics.Analytics (Unity Analytics, an online service): prints the events it is sent.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine.Analytics
{
	public enum AnalyticsResult
	{
		Ok,
		NotInitialized,
		AnalyticsDisabled,
		TooManyItems,
		SizeLimitReached,
		TooManyRequests,
		InvalidData,
		UnsupportedPlatform
	}

	public static class Analytics
	{
		/// <summary>Stand-in only: the last event, as printed ("name {k=v, ...}").</summary>
		public static string LastEvent { get; private set; }

		public static AnalyticsResult CustomEvent(string customEventName)
		{
			return CustomEvent(customEventName, null);
		}

		public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
		{
			List<string> pairs = new List<string>();
			if (eventData != null)
				foreach (KeyValuePair<string, object> pair in eventData)
					pairs.Add(pair.Key + "=" + Convert.ToString(pair.Value, CultureInfo.InvariantCulture));
			LastEvent = customEventName + " {" + string.Join(", ", pairs) + "}";
			Console.Out.WriteLine("Analytics.CustomEvent: " + LastEvent);
			return AnalyticsResult.Ok;
		}
	}
}
