/*
 * On desktop, where App adds it, requests a ping URL and stores the result in the static
 * internetAvailable flag. Start builds one RestClient with Success and Fail handlers and runs a
 * first check. Check can be repeated, directly or through StaticCheck, and is ignored while a
 * request is still running. Only status 200 counts as online, and WebGL never checks, so the flag
 * stays true there.
 */
using UnityEngine;
using UnityTools;
using UnityTools.Network;

namespace Game
{
	public class InternetChecker : MonoBehaviour
	{
		public static bool internetAvailable = true;
		public static string PingUrl = "http://www.ping-host.example/ping.txt";
		
		bool running = false;
		RestClient restClient;
		
		public static void StaticCheck()
		{
			InternetChecker internetChecker = FindObjectOfType<InternetChecker>();
			if (internetChecker != null)
			{
				internetChecker.Check();
			}
		}
		
		public void Start()
		{
			if (Application.platform == RuntimePlatform.WebGLPlayer)
			{
				return;
			}
			
			restClient = new RestClient(PingUrl, HttpMethod.Get, 5, 5);
			restClient.Finished += Success;
			restClient.Failed += Fail;

			running = false;
		
			Check();
		}
		
		public void Check()
		{
			if (Application.platform == RuntimePlatform.WebGLPlayer)
			{
				return;
			}
			
			// running is reset by both Success and Fail, so after a finished request the next
			// Check sends again.
			if (running)
			{
				return;
			}
		
			if (restClient != null)
			{
				running = true;
				restClient.Execute();
			}
		}
		
		private void Success(int statusCode, string responseText)
		{
			running = false;
			
			if (statusCode == 200)
			{
				InternetAvailable();
			}
			else
			{
				InternetIsNotAvailable();
			}
		}
		
		private void Fail(NetworkError error)
		{
			running = false;

			InternetIsNotAvailable();
		}
		
		private void InternetIsNotAvailable()
		{
			internetAvailable = false;
			Debug.Log("No Internet.");
		}
		
		private void InternetAvailable()
		{
			internetAvailable = true;
			Debug.Log("Internet is available!");
		}
	}
}
