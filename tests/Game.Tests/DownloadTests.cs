using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityTools.IO;
using UnityTools.Network;
using Xunit;

namespace Game.Tests
{
	public class DownloadTests
	{
		static DownloadTests()
		{
			// The test blocks a pool thread while it runs frames: the HTTP timers and socket callbacks must not wait for more
			ThreadPool.SetMinThreads(8, 8);
		}

		/// <summary>An HTTP server on 127.0.0.1 for one test: path → handler (404 for others); stopped by Dispose.</summary>
		internal sealed class Server : IDisposable
		{
			readonly HttpListener listener = new HttpListener();
			public readonly string Url = "http://127.0.0.1:" + FreePort() + "/";

			public Server(Dictionary<string, Action<HttpListenerContext>> routes)
			{
				listener.Prefixes.Add(Url);
				listener.Start();
				// The accept loop runs on its own thread and hands each request to another thread,
				// so a slow handler doesn't hold up the next request. GetContext throws once
				// Dispose closes the listener, which ends the loop.
				Run(() =>
				{
					while (listener.IsListening)
					{
						HttpListenerContext c;
						try { c = listener.GetContext(); } catch { return; }
						Run(() =>
						{
							try
							{
								Action<HttpListenerContext> route;
								// Routes are matched on the path alone, so a query string doesn't
								// change the route. A handler that throws skips the Close call,
								// and the exception is swallowed.
								if (routes.TryGetValue(c.Request.Url.AbsolutePath, out route))
									route(c);
								else
									c.Response.StatusCode = 404;
								c.Response.Close();
							}
							catch { }
						});
					}
				});
			}

			static void Run(ThreadStart work)
			{
				// Background threads don't keep the test process alive after the listener stops.
				new Thread(work) { IsBackground = true }.Start();
			}

			public void Dispose()
			{
				listener.Close();
			}
		}

		/// <summary>
		/// Port 0 makes the system pick a free port, which is released again straight away. Besides
		/// building server URLs, the tests use such a port as an address with nothing listening, to
		/// get connection failures.
		/// </summary>
		static int FreePort()
		{
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			return port;
		}

		/// <summary>Sends the data in the given number of parts, 150 ms apart.</summary>
		static Action<HttpListenerContext> Serve(byte[] data, int parts = 1)
		{
			return c =>
			{
				// The length is set before writing, so clients know the total for progress. The
				// part size is length / parts + 1: for 10 bytes in 10 parts it is 2, giving 5
				// writes 150 ms apart; one part is a single write with no pause.
				c.Response.ContentLength64 = data.Length;
				for (int i = 0, part = data.Length / parts + 1; i < data.Length; i += part)
				{
					c.Response.OutputStream.Write(data, i, Math.Min(part, data.Length - i));
					c.Response.OutputStream.Flush();
					Thread.Sleep(parts > 1 ? 150 : 0);
				}
			};
		}

		static string TempDir()
		{
			string dir = Path.Combine(Path.GetTempPath(), "download-tests-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			return dir;
		}

		/// <summary>A zip with the given entries, each holding its own name (names ending with '/' are folders).</summary>
		static byte[] Zip(params string[] names)
		{
			MemoryStream ms = new MemoryStream();
			// leaveOpen keeps the MemoryStream usable after the archive is disposed, and disposing
			// writes the zip's directory, so ToArray must come after the using block.
			using (ZipArchive zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
				foreach (string name in names)
					using (StreamWriter w = new StreamWriter(zip.CreateEntry(name).Open()))
						if (!name.EndsWith("/"))
							w.Write(name);
			return ms.ToArray();
		}

		/// <summary>Runs frames until done (or 10 s of real time).</summary>
		static void StepUntil(Func<bool> done)
		{
			// The 2 ms sleep gives the network and unpacking threads time between frames. The
			// extra Step after the loop runs one more frame once the condition holds or the 10 s
			// limit is reached.
			Stopwatch clock = Stopwatch.StartNew();
			while (!done() && clock.Elapsed.TotalSeconds < 10)
			{
				Engine.Step();
				Thread.Sleep(2);
			}
			Engine.Step();
		}

		/// <summary>Runs the app in steps of 0.1 s until done (or 100 steps).</summary>
		static void WaitFor(Func<bool> done)
		{
			// At most 100 waits of 0.1 s, which is 10 s of simulated time.
			for (int i = 0; i < 100 && !done(); i++)
				AppRun.Do("wait 0.1");
		}

		[Fact]
		public void AndroidAppDownloadsTheObbThenUnpacksItAndServesContentFromIt()
		{
			// The OBB is sent in four parts so the install screen has time to show a percentage
			// between 0 and 100.
			byte[] obb = Zip("assets/bin/Data/data.unity3d", "assets/Content/pages/About/about_mobile.html");
			using (Server server = new Server(new Dictionary<string, Action<HttpListenerContext>> { { "/obb/main.100.cz.energy.city.obb", Serve(obb, 4) } }))
			{
				string data = TempDir();
				string[] args = { "--platform", "Android", "--screen", "1280x800", "--data", data, "--obb-server", server.Url + "obb/" };
				AppRun.Start(args);
				// The first run finds no OBB in the data folder, logs the path it looked for and
				// starts downloading.
				Assert.Contains("Nelze najit rozsirujici instalacni balicek OBB: " + data + "/Android/obb/cz.energy.city/main.100.cz.energy.city.obb", AppRun.Log);
				InstallScreen screen = UnityEngine.Object.FindObjectOfType<InstallScreen>();
				HashSet<string> texts = new HashSet<string>();
				// Add records each distinct text shown and is false for one already seen; the wait
				// ends on a new text that begins with "Hotovo".
				WaitFor(() => texts.Add(screen.infoText.text) && screen.infoText.text.StartsWith("Hotovo"));
				Assert.Contains(texts, t => t != "Stahování dat 0 %" && t != "Stahování dat 100 %" && t.StartsWith("Stahování dat "));
				Assert.Equal("Hotovo\n\nProsím restartujte aplikaci", screen.infoText.text);
				Assert.Equal(obb, File.ReadAllBytes(data + "/Android/obb/cz.energy.city/main.100.cz.energy.city.obb"));
				Assert.Empty(Engine.Errors);

				// The same arguments reuse the data folder. Now the installed version is stored
				// and only the Content part is unpacked under data/obb, while assets/bin is left
				// packed.
				AppRun.Start(args);
				AppRun.Do("wait 1");
				Assert.Equal(100, UnityTools.Core.Settings.GetInt("InstalledObbVersion"));
				Assert.False(Directory.Exists(data + "/obb/assets/bin"));
				Assert.Contains("UniWebView: load file://" + data + "/obb/assets/Content/pages/About/about_mobile.html", AppRun.Do("click Icon", "wait 2"));
				// An absolute address is no file in the archive: it opens without another unpacking.
				((MainScreen)App.Instance.ScreenManager.CurrectScreen).menu.contentManager.InitWithUrl("https://example.org/page");
				Assert.Contains("UniWebView: load https://example.org/page", AppRun.Do("wait 2"));
				Assert.Empty(Engine.Errors);

				// No --data here, so AppRun's fresh folder holds no OBB. The port has nothing
				// listening, so the download ends in the error text.
				AppRun.Start("--platform", "Android", "--obb-server", "http://127.0.0.1:" + FreePort() + "/obb/");
				screen = UnityEngine.Object.FindObjectOfType<InstallScreen>();
				WaitFor(() => screen.infoText.text.Contains("chybě"));
				Assert.EndsWith("ServerError; request.State: Error", screen.infoText.text);
				Assert.Empty(Engine.Errors);
			}
		}

		[Fact]
		public void ZipUnpackerUnpacksOnAThreadReportsOnTheMainThreadAndCancels()
		{
			Engine.Reset();
			string dir = TempDir();
			string zip = Path.Combine(dir, "a.zip");
			// The archive holds a folder entry, two files and an entry that climbs out of the
			// target, which must not be written beside it.
			File.WriteAllBytes(zip, Zip("sub/", "sub/a.txt", "b.txt", "../outside.txt"));
			List<string> events = new List<string>();
			// Each progress event records whether it was raised on this thread, the one that runs
			// the frames.
			int mainThread = Environment.CurrentManagedThreadId;
			ZipUnpacker unpacker = new ZipUnpacker(zip, Path.Combine(dir, "out"));
			unpacker.ArchiveUnpackProgress += (s, f, current, total) => events.Add(current + "/" + total + (Environment.CurrentManagedThreadId == mainThread));
			unpacker.ArchiveUnpacked += s => events.Add("done" + (s == unpacker));
			unpacker.ArchiveUnpackFailed += (s, e, m) => events.Add(e.ToString());
			unpacker.Unpack();
			StepUntil(() => events.Contains("doneTrue"));
			Assert.Equal("doneTrue", events[events.Count - 1]);
			// The last progress event is expected to read 2 or 3 of the 4 entries, on the main
			// thread, followed by the done event.
			Assert.Matches("^[23]/4True$", events[events.Count - 2]);
			Assert.Equal("sub/a.txt", File.ReadAllText(Path.Combine(dir, "out", "sub", "a.txt")));
			Assert.True(File.Exists(Path.Combine(dir, "out", "b.txt")));
			Assert.False(File.Exists(Path.Combine(dir, "outside.txt")));
			Assert.Null(GameObject.Find("ZipUnpackerBehaviour"));

			events.Clear();
			// A missing archive ends in ArchiveUnpackFailed with an IOException message.
			ZipUnpacker missing = new ZipUnpacker(Path.Combine(dir, "missing.zip"), dir);
			missing.ArchiveUnpackFailed += (s, e, m) => events.Add(e + ": " + m);
			missing.Unpack();
			StepUntil(() => events.Count > 0);
			Assert.StartsWith("IOException: Could not find file", events[0]);
			missing.Cancel();

			events.Clear();
			string[] many = new string[300];
			for (int i = 0; i < many.Length; i++)
				many[i] = "f" + i + ".txt";
			File.WriteAllBytes(zip, Zip(many));
			ZipUnpacker canceled = new ZipUnpacker(zip, Path.Combine(dir, "big"));
			canceled.ArchiveUnpacked += s => events.Add("done");
			canceled.ArchiveUnpackFailed += (s, e, m) => events.Add(e.ToString());
			// Cancelling right after Unpack with 300 entries gives a single Canceled failure and
			// no done event, and fewer files than entries reach the target.
			canceled.Unpack();
			canceled.Cancel();
			Engine.Run(0.5f);
			Assert.Equal(new[] { "Canceled" }, events);
			Assert.True(!Directory.Exists(Path.Combine(dir, "big")) || Directory.GetFiles(Path.Combine(dir, "big")).Length < many.Length);
			Assert.Null(GameObject.Find("ZipUnpackerBehaviour"));
			Assert.Empty(Engine.Errors);
		}

		[Fact]
		public void FileDownloaderStreamsToAFileAndDeletesItOnFailure()
		{
			Engine.Reset();
			string dir = TempDir();
			// 3 MB plus 5 bytes from a fixed seed, so every run compares the same data.
			byte[] data = new byte[3 * 1024 * 1024 + 5];
			new System.Random(1).NextBytes(data);
			using (Server server = new Server(new Dictionary<string, Action<HttpListenerContext>> { { "/f.bin", Serve(data) }, { "/slow", Serve(new byte[10], 10) } }))
			{
				List<string> events = new List<string>();
				long lastBytes = 0, lastTotal = 0;
				Func<string, string, FileDownloader> start = (url, file) =>
				{
					FileDownloader d = new FileDownloader(url, Path.Combine(dir, file));
					d.FileDownloaded += s => events.Add("done");
					d.FileDownloadProgress += (s, bytes, total) => { lastBytes = bytes; lastTotal = total; };
					d.FileDownloadFailed += (s, e, m) => events.Add(e + ": " + m);
					d.Download();
					return d;
				};
				// The file goes into a subfolder that does not exist yet. The last progress total
				// equals the server's Content-Length.
				start(server.Url + "f.bin", "sub/f.bin");
				StepUntil(() => events.Count > 0);
				Assert.Equal(new[] { "done" }, events);
				Assert.Equal(data, File.ReadAllBytes(Path.Combine(dir, "sub", "f.bin")));
				Assert.InRange(lastBytes, 1, data.Length);
				Assert.Equal(data.Length, lastTotal);

				events.Clear();
				start(server.Url + "none.bin", "none.bin");
				StepUntil(() => events.Count > 0);
				start("http://127.0.0.1:" + FreePort() + "/f.bin", "down.bin");
				StepUntil(() => events.Count > 1);
				// No frame is run before the check, so the InvalidUrl failure must be raised
				// inside Download itself. The 404 comes as HttpStatus, while a port with nothing
				// listening comes as ServerError.
				start("not a url", "bad.bin");
				Assert.Equal(new[] { "HttpStatus: HTTP status code: 404", "ServerError: request.State: Error" }, events.GetRange(0, 2));
				Assert.StartsWith("InvalidUrl", events[2]);

				events.Clear();
				lastBytes = 0;
				FileDownloader slow = start(server.Url + "slow", "slow.bin");
				StepUntil(() => lastBytes > 0);
				slow.Cancel();
				Engine.Run(0.2f);
				Assert.Equal(new[] { "Canceled: Canceled by User" }, events);
				// GetFiles lists only the top folder, so the sub/f.bin kept from the first
				// download doesn't count. The failed and cancelled downloads are expected to leave
				// no file behind.
				Assert.Empty(Directory.GetFiles(dir));
				Assert.Empty(Engine.Errors);
			}
		}

		/// <summary>The next run for the test below: prints whether a PackageManager over the data folder and repository sees "maps" installed; with one argument, Config's "Scale" read under that culture.</summary>
		static void Main(string[] args)
		{
			// Entry point when the test starts this assembly as a child process. Given one
			// argument, it sets the culture named by it, then prints Config's Scale times 2.
			if (args.Length == 1)
			{
				System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo(args[0]);
				Console.Write(UnityTools.Core.Config.GetFloat("Scale") * 2);
				return;
			}
			// The persistent data path is set from the first argument before the PackageManager is
			// made, so it reads what the parent test saved there.
			Application.SetPersistentDataPath(args[0]);
			Console.Write(new PackageManager(args[1], args[2], "http://127.0.0.1/pkgs", ".zip").IsPackageInstalled("maps"));
		}

		[Fact]
		public void PackageManagerDownloadsUnpacksAndRemembersPackages()
		{
			Engine.Reset();
			string dir = TempDir();
			Application.SetPersistentDataPath(dir);
			using (Server server = new Server(new Dictionary<string, Action<HttpListenerContext>> { { "/pkgs/maps.zip", Serve(Zip("maps/a.txt", "maps/b.txt")) } }))
			{
				string repo = Path.Combine(dir, "repo"), root = Path.Combine(dir, "root");
				PackageManager manager = new PackageManager(repo, root, server.Url + "pkgs", ".zip");
				List<float> progress = new List<float>();
				string result = null;
				// The callback reports progress until finished is true, then success with the
				// final progress value.
				manager.InstallPackage("maps", (finished, success, p) =>
				{
					if (finished)
						result = success + " " + p;
					else
						progress.Add(p);
				});
				StepUntil(() => result != null);
				Assert.Equal("True 1", result);
				// Progress starts at 0, passes 0.5 and never goes down. The archive stays in the
				// repository folder as maps.zip after its files are unpacked under root.
				Assert.Equal(0f, progress[0]);
				Assert.Contains(0.5f, progress);
				Assert.Equal(progress.OrderBy(p => p), progress);
				Assert.Equal("maps/b.txt", File.ReadAllText(Path.Combine(root, "maps", "b.txt")));
				Assert.True(File.Exists(Path.Combine(repo, "maps.zip")));

				result = null;
				// A package the server doesn't have finishes with success false and progress 0.
				manager.InstallPackage("gone", (finished, success, p) => { if (finished) result = success + " " + p; });
				StepUntil(() => result != null);
				Assert.Equal("False 0", result);

				// A new manager over the same folders still sees maps as installed, and it knows
				// "gone" as a package that is not installed.
				PackageManager again = new PackageManager(repo, root, server.Url + "pkgs", ".zip");
				Assert.True(again.IsPackageInstalled("maps"));
				Assert.True(again.HasPackage("gone"));
				Assert.False(again.IsPackageInstalled("gone"));
				// Runs Main in a new process with the data, repository and root folders, which
				// must print True.
				Process next = Process.Start(new ProcessStartInfo("dotnet") { ArgumentList = { typeof(DownloadTests).Assembly.Location, dir, repo, root }, RedirectStandardOutput = true });
				Assert.Equal("True", next.StandardOutput.ReadToEnd());
				Assert.Empty(Engine.Errors);
			}
		}

		[Fact]
		public void RestClientReportsEveryStatusAsFinishedAndFailuresByKind()
		{
			Engine.Reset();
			Action<HttpListenerContext> echo = c =>
			{
				string body = new StreamReader(c.Request.InputStream).ReadToEnd();
				// Echo answers 500 to an empty body and 200 otherwise, with the method, the body
				// and the X-Test header.
				c.Response.StatusCode = body == "" ? 500 : 200;
				byte[] text = Encoding.UTF8.GetBytes(c.Request.HttpMethod + " " + body + " " + c.Request.Headers["X-Test"]);
				c.Response.OutputStream.Write(text, 0, text.Length);
			};
			using (Server server = new Server(new Dictionary<string, Action<HttpListenerContext>> { { "/echo", echo }, { "/slow", Serve(new byte[10], 10) } }))
			{
				List<string> events = new List<string>();
				Func<string, HttpMethod, double, RestClient> make = (url, method, timeout) =>
				{
					RestClient r = new RestClient(url, method, 1, timeout);
					r.Finished += (status, text) => events.Add(status + " " + text);
					r.Failed += e => events.Add(e.ToString());
					return r;
				};
				// The form field is URL-encoded, so "b c" arrives as "b+c". IsActive holds from
				// Execute until the result.
				RestClient post = make(server.Url + "echo", HttpMethod.Post, 5);
				post.AddField("a", "b c");
				post.AddHeader("X-Test", "1");
				post.Execute();
				Assert.True(post.IsActive);
				StepUntil(() => events.Count > 0);
				Assert.False(post.IsActive);
				// A PUT without fields has an empty body, so the client gets 500 and "PUT"
				// followed by two empty parts. A 500 still comes through Finished, not Failed.
				make(server.Url + "echo", HttpMethod.Put, 5).Execute();
				StepUntil(() => events.Count > 1);
				// The slow route sends 5 two-byte writes 150 ms apart, which takes longer than the
				// 0.3 s timeout.
				make(server.Url + "slow", HttpMethod.Get, 0.3).Execute();
				StepUntil(() => events.Count > 2);
				make("http://127.0.0.1:" + FreePort() + "/", HttpMethod.Get, 5).Execute();
				StepUntil(() => events.Count > 3);
				// As with FileDownloader, the InvalidUrl failure must arrive without a frame being
				// run.
				make("nowhere", HttpMethod.Get, 5).Execute();
				Assert.Equal(new[] { "200 POST a=b+c 1", "500 PUT  ", "Timeout", "Error", "InvalidUrl" }, events);

				RestClient canceled = make(server.Url + "echo", HttpMethod.Get, 5);
				canceled.Execute();
				// A request cancelled right after Execute adds no event within 0.3 s and is no
				// longer active.
				canceled.Cancel();
				Engine.Run(0.3f);
				Assert.False(canceled.IsActive);
				Assert.Equal(5, events.Count);
				Assert.Empty(Engine.Errors);
			}
		}
	}
}
