// The example program: Unity's part. It builds each scene in code, starts the app at scene Boot, runs the frames and
// takes typed commands from standard input, one a line.
using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Example
{
	public static class Program
	{
		/// <summary>The app's own ping address; --ping-url replaces it for one run.</summary>
		static readonly string DefaultPingUrl = Game.InternetChecker.PingUrl;

		public static int Main(string[] args)
		{
			Start(args);
			string line;
			while (!Application.QuitRequested && (line = Console.ReadLine()) != null)
			{
				if (!Commands.Execute(line))
					break;
			}
			Quit();
			return 0;
		}

		/// <summary>Sets up the device from the options, registers the scenes and loads the first one.</summary>
		public static void Start(params string[] args)
		{
			CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
			CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
			Engine.Reset();
			Input.SetMouse(Vector3.zero, false);
			Input.SetTouches();
			Input.acceleration = new Vector3(0f, 0f, -1f);
			Microphone.SetLevel(0f);
			Scenes.UsingObb = false;
			// Unity's frames take real time: so do ours while downloads or unpacking run on other threads
			Engine.RealTimeWhile = () => BestHTTP.HTTPRequest.Running > 0 || Engine.RootObjects().Exists(o => o.name == "ZipUnpackerBehaviour");
			Application.QuitRequested = false;
			Application.SetPlatform(RuntimePlatform.WindowsPlayer);
			Screen.SetSize(1920, 1080);
			Screen.SetDpi(96f);
			Game.InternetChecker.PingUrl = DefaultPingUrl;
			Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			if (Array.IndexOf(args, "--offline") >= 0)
			{
				Application.internetReachability = NetworkReachability.NotReachable;
				args = Array.FindAll(args, a => a != "--offline");
			}
			string scene = "Boot";
			for (int i = 0; i + 1 < args.Length; i += 2)
			{
				string value = args[i + 1];
				switch (args[i])
				{
					case "--platform":
						Application.SetPlatform((RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), value));
						break;
					case "--screen":
						string[] size = value.Split('x');
						Screen.SetSize(int.Parse(size[0]), int.Parse(size[1]));
						break;
					case "--dpi":
						Screen.SetDpi(float.Parse(value));
						break;
					case "--data":
						Directory.CreateDirectory(value);
						Application.SetPersistentDataPath(Path.GetFullPath(value));
						break;
					case "--ping-url":
						Game.InternetChecker.PingUrl = value;
						break;
					case "--obb-server":
						Game.InstallScreen.ObbServerPrefix = value;
						Scenes.UsingObb = true;
						break;
					case "--scene":
						scene = value;
						break;
					default:
						throw new ArgumentException("unknown option " + args[i]);
				}
			}
			Scenes.Register();
			SceneManager.LoadNow(scene);
			Engine.Run(0.1f);
		}

		/// <summary>Ends the run as Unity does: OnApplicationQuit to every behaviour.</summary>
		public static void Quit()
		{
			Engine.Quit();
		}
	}
}
