using System;
using System.IO;
using Example;
using UnityEngine;

namespace Game.Tests
{
	/// <summary>Runs the example program as a user does: options, then typed commands; keeps what it printed.</summary>
	public static class AppRun
	{
		/// <summary>
		/// One writer shared by all runs: each Start replaces it and redirects Console, so Do and
		/// Log see only the latest run.
		/// </summary>
		static StringWriter output;

		public static void Start(params string[] args)
		{
			output = new StringWriter();
			Console.SetOut(output);
			string data = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
			string[] all = new string[args.Length + 2];
			all[0] = "--data"; // a --data given by the caller comes later and wins
			all[1] = data;
			args.CopyTo(all, 2);
			Program.Start(all);
		}

		/// <summary>Runs commands and returns what the app printed meanwhile.</summary>
		public static string Do(params string[] commands)
		{
			// Taking the length first makes Do return only the text printed by these commands.
			int start = output.GetStringBuilder().Length;
			foreach (string command in commands)
				Commands.Execute(command);
			return output.ToString().Substring(start);
		}

		/// <summary>Everything printed since Start.</summary>
		public static string Log
		{
			get { return output.ToString(); }
		}
	}
}
