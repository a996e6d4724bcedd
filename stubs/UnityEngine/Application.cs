// Stand-in for UnityEngine.Application, RuntimePlatform and NetworkReachability (Unity engine): the platform and the
// data folder are set by the example; OpenURL and ExternalCall print what they were given; Quit ends the run.
using System;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor,
		OSXPlayer,
		WindowsPlayer,
		WindowsEditor,
		IPhonePlayer,
		Android,
		LinuxPlayer,
		LinuxEditor,
		WebGLPlayer,
		WP8Player
	}

	public enum NetworkReachability
	{
		NotReachable,
		ReachableViaCarrierDataNetwork,
		ReachableViaLocalAreaNetwork
	}

	public static class Application
	{
		static RuntimePlatform currentPlatform = RuntimePlatform.WindowsPlayer;
		static string dataFolder;

		/// <summary>Set by Quit; the stand-in's frame loop stops running frames once it is set.</summary>
		internal static bool quitRequested;

		public static RuntimePlatform platform
		{
			get { return currentPlatform; }
		}

		/// <summary>Stand-in only: the platform the app believes it runs on (default WindowsPlayer).</summary>
		public static void SetPlatform(RuntimePlatform value)
		{
			currentPlatform = value;
		}

		/// <summary>The data folder (the example's --data DIR; by default a folder in the system temp folder), created on demand.</summary>
		public static string persistentDataPath
		{
			get
			{
				string folder = dataFolder ?? Path.Combine(Path.GetTempPath(), "UnityStandIn", "persistentData");
				Directory.CreateDirectory(folder);
				return folder;
			}
		}

		/// <summary>Stand-in only: sets the folder that persistentDataPath names (PlayerPrefs follow it).</summary>
		public static void SetPersistentDataPath(string folder)
		{
			dataFolder = string.IsNullOrEmpty(folder) ? null : Path.GetFullPath(folder);
		}

		public static string streamingAssetsPath
		{
			get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); }
		}

		/// <summary>Reachable through the local network (settable in the stand-in: the example's --offline sets NotReachable).</summary>
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

		public static int targetFrameRate { get; set; } = -1;

		/// <summary>Stand-in only: the last URL given to OpenURL.</summary>
		public static string LastOpenedUrl { get; private set; }

		/// <summary>Stand-in only: the last ExternalCall, as "name(arg, ...)".</summary>
		public static string LastExternalCall { get; private set; }

		/// <summary>Stand-in only: whether Quit was called; a test may set it back to false.</summary>
		public static bool QuitRequested
		{
			get { return quitRequested; }
			set { quitRequested = value; }
		}

		public static void OpenURL(string url)
		{
			LastOpenedUrl = url;
			Console.Out.WriteLine("Application.OpenURL: " + url);
		}

		public static void ExternalCall(string functionName, params object[] args)
		{
			StringBuilder call = new StringBuilder(functionName).Append('(');
			for (int i = 0; args != null && i < args.Length; i++)
			{
				if (i > 0)
					call.Append(", ");
				object arg = args[i];
				if (arg is string)
					call.Append('"').Append(arg).Append('"');
				else
					call.Append(Convert.ToString(arg, CultureInfo.InvariantCulture));
			}
			LastExternalCall = call.Append(')').ToString();
			Console.Out.WriteLine("Application.ExternalCall: " + LastExternalCall);
		}

		public static void Quit()
		{
			quitRequested = true;
			Console.Out.WriteLine("Application.Quit");
		}
	}
}
