/*
 * Logs and sends Unity Analytics custom events tagged with the running platform. There is an event
 * with a given name, an App Start event that App.StartApp sends, and a Scene Loaded event that
 * App.LoadScene sends and that also carries the scene name.
 */
using UnityEngine;
using UnityEngine.Analytics;
using System.Collections.Generic;

namespace Game
{
	public class AppAnalytics
	{
		public static void CustomEvent(string eventName)
		{
			Debug.Log("Analytics Custom Event: " + eventName);
			
			Dictionary<string, object> parameters = new Dictionary<string, object>()
			{
				{ "platform", Application.platform },
			};
			
			Analytics.CustomEvent(eventName, parameters);
		}

		public static void AppStart()
		{
			Debug.Log("Analytics App Start");
			
			Dictionary<string, object> parameters = new Dictionary<string, object>()
			{
				{ "platform", Application.platform },
			};
			
			Analytics.CustomEvent("App Start", parameters);
		}

		public static void SceneLoaded(string sceneName)
		{
			Debug.Log("Analytics Scene Loaded: " + sceneName);
			
			Dictionary<string, object> parameters = new Dictionary<string, object>()
			{
				{ "platform", Application.platform },
				{ "scene", sceneName },
			};
			
			Analytics.CustomEvent("Scene Loaded", parameters);
		}
	}
}
