// The typed commands of the example program (see README.md): input to the app, frames, and a print of the screen.
using System;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using ZenFulcrum.EmbeddedBrowser;

namespace Example
{
	public static class Commands
	{
		/// <summary>
		/// Parses with the invariant culture, so "0.5" reads the same on any locale. A malformed
		/// number throws FormatException, which Execute catches and reports as a bad command.
		/// </summary>
		static float F(string s)
		{
			return float.Parse(s, CultureInfo.InvariantCulture);
		}

		/// <summary>Runs one command; false for quit.</summary>
		public static bool Execute(string line)
		{
			// Splits on spaces and drops empty pieces, so several spaces between arguments are
			// harmless. A blank or all-space line gives zero words.
			string[] w = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			// Blank lines, and lines whose first word starts with '#', are skipped and keep the
			// input loop running.
			if (w.Length == 0 || w[0].StartsWith("#"))
				return true;
			// A missing argument (an index past the end of w), a non-number or an unknown enum
			// name is caught below. The command is printed and skipped instead of ending the run.
			try
			{
				switch (w[0])
				{
					case "quit":
						return false;
					case "wait":
						Engine.Run(F(w[1]));
						break;
					case "click":
						// Substring(6) drops "click " from the trimmed line, so the name may
						// contain spaces: "click Start Game" looks up "Start Game". A bare "click"
						// throws ArgumentOutOfRangeException, an ArgumentException, and is
						// reported as a bad command.
						Click(line.Trim().Substring(6));
						break;
					case "mouse":
						// The right button is used only when a fifth word "right" is given, e.g.
						// "mouse down 100 200 right"; otherwise the left button is used.
						bool right = w.Length > 4 && w[4] == "right";
						// Any first argument other than "up" presses the chosen button. "up"
						// releases both buttons.
						Input.SetMouse(new Vector3(F(w[2]), F(w[3])), w[1] != "up" && !right, w[1] != "up" && right);
						Engine.Step();
						break;
					case "drag":
						Drag(new Vector2(F(w[1]), F(w[2])), new Vector2(F(w[3]), F(w[4])), F(w[5]));
						break;
					case "scroll":
						Input.SetScroll(F(w[1]));
						Engine.Step();
						break;
					case "pinch":
						Pinch(new Vector2(F(w[1]), F(w[2])), F(w[3]));
						break;
					case "twist":
						Twist(new Vector2(F(w[1]), F(w[2])), F(w[3]));
						break;
					case "key":
						// Enum.Parse throws ArgumentException for a key name that KeyCode lacks,
						// so a typo is reported rather than fatal.
						Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), w[1]));
						Engine.Step();
						break;
					case "shake":
						// The tilt lasts w[4] seconds, then is set back to (0, 0, -1), the resting
						// value that Program.Start also sets.
						Input.acceleration = new Vector3(F(w[1]), F(w[2]), F(w[3]));
						Engine.Run(F(w[4]));
						Input.acceleration = new Vector3(0f, 0f, -1f);
						break;
					case "mic":
						// The level holds for w[2] seconds and then returns to zero, so a later
						// command starts from silence.
						Microphone.SetLevel(F(w[1]));
						Engine.Run(F(w[2]));
						Microphone.SetLevel(0f);
						break;
					case "type":
						// The search starts at index 4, past "type", so the field name is not
						// matched inside the command word. For "type Name hello world" it finds
						// "Name" at 5, cuts at 5 + 4 = 9, and the trimmed rest "hello world"
						// becomes the text.
						Type(w[1], line.Trim().Substring(line.Trim().IndexOf(w[1], 4) + w[1].Length).Trim());
						break;
					case "js":
						// Only the third word is passed on, so the argument cannot contain spaces.
						// Without it the function is called with no arguments.
						Js(w[1], w.Length > 2 ? w[2] : null);
						break;
					case "print":
						// "print" alone dumps every root. "print X" cuts "print " from the line,
						// so names with spaces work.
						Console.Write(Print(w.Length > 1 ? line.Trim().Substring(6) : null));
						break;
					default:
						Console.WriteLine("unknown command: " + w[0]);
						break;
				}
			}
			catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
			{
				Console.WriteLine("bad command: " + line + " (" + e.Message + ")");
			}
			// Also returns false when the app itself requested quitting during the command, which
			// ends Main's read loop.
			return !Application.QuitRequested;
		}

		static GameObject Find(string nameOrPath)
		{
			// Tries the plain name or slash path first. The text and sprite searches below are
			// fallbacks used only when it finds nothing.
			GameObject go = GameObject.Find(nameOrPath);
			// Objects that share a name (e.g. cloned labels and menu buttons) can be named by the text or icon they show.
			if (go == null)
				go = Array.Find(UnityEngine.Object.FindObjectsOfType<Text>(), t => t.text == nameOrPath)?.gameObject;
			// The last fallback matches by sprite name, for icon-only buttons.
			if (go == null)
				go = Array.Find(UnityEngine.Object.FindObjectsOfType<Image>(), i => i.sprite != null && i.sprite.name == nameOrPath)?.gameObject;
			// Callers receive null after this message and each decides what to skip.
			if (go == null)
				Console.WriteLine("not found: " + nameOrPath);
			return go;
		}

		static void Click(string nameOrPath)
		{
			GameObject go = Find(nameOrPath);
			// A frame is still stepped when the object was not found or nothing handled the click,
			// so timing stays the same.
			if (go != null && !EventSystem.Click(go))
				Console.WriteLine("nothing to click on " + nameOrPath);
			Engine.Step();
		}

		static void Drag(Vector2 from, Vector2 to, float seconds)
		{
			// Runs one step per frame time, at least 2. At 0.5 s with deltaTime 0.02 that is 25
			// moves: press at from, positions at 1/25 … 25/25 of the way (the last exactly at to),
			// then release at to.
			int frames = Math.Max(2, (int)Math.Round(seconds / Time.deltaTime));
			Input.SetMouse(from, true);
			Engine.Step();
			for (int i = 1; i <= frames; i++)
			{
				Input.SetMouse(Vector2.Lerp(from, to, (float)i / frames), true);
				Engine.Step();
			}
			Input.SetMouse(to, false);
			Engine.Step();
		}

		static void Pinch(Vector2 center, float delta)
		{
			const int frames = 10;
			for (int i = 0; i <= frames; i++)
			{
				// Each finger starts 50 px from the centre and moves outward by delta/2 over 11
				// frames, so the gap grows from 100 to 100 + delta. delta -60 ends with the
				// fingers 40 px apart.
				float half = 50f + delta * i / frames / 2f;
				Input.SetTouches(new Touch { fingerId = 0, position = center - new Vector2(half, 0f) },
					new Touch { fingerId = 1, position = center + new Vector2(half, 0f) });
				Engine.Step();
			}
			// Calling with no touches lifts both fingers, and one more frame lets the release be
			// seen.
			Input.SetTouches();
			Engine.Step();
		}

		/// <summary>Two touches 100 pixels apart turning around the centre by the given degrees (counter-clockwise).</summary>
		static void Twist(Vector2 center, float degrees)
		{
			const int frames = 10;
			for (int i = 0; i <= frames; i++)
			{
				// The angle grows from 0 to the full turn in ten equal steps. The arm stays 50
				// long, so the fingers stay 100 apart: at 90 degrees, step 5 is 45 degrees and the
				// arm is about (35.4, 35.4).
				float angle = degrees * i / frames * Mathf.Deg2Rad;
				Vector2 arm = new Vector2(50f * Mathf.Cos(angle), 50f * Mathf.Sin(angle));
				Input.SetTouches(new Touch { fingerId = 0, position = center - arm }, new Touch { fingerId = 1, position = center + arm });
				Engine.Step();
			}
			Input.SetTouches();
			Engine.Step();
		}

		/// <summary>Calls a function that the page in the embedded browser calls (e.g. dataPrivacyClicked, openUrl).</summary>
		static void Js(string function, string argument)
		{
			// Every browser whose page is not boot.html gets the call, and a browser with no URL
			// is skipped.
			foreach (Browser browser in UnityEngine.Object.FindObjectsOfType<Browser>())
				if (browser.Url != null && !browser.Url.EndsWith("boot.html"))
					browser.CallFunction(function, argument == null ? new JSONNode[0] : new JSONNode[] { argument });
			Engine.Step();
		}

		static void Type(string name, string text)
		{
			GameObject go = Find(name);
			// A name that resolves to an object without an InputField is ignored without any
			// message.
			InputField field = go != null ? go.GetComponent<InputField>() : null;
			if (field == null)
				return;
			field.ActivateInputField();
			field.text = text;
			field.DeactivateInputField();
			Engine.Step();
		}

		/// <summary>The active hierarchy (or the part below nameOrPath) with texts, slider values, toggle states and mesh renderers' materials and shadows.</summary>
		public static string Print(string nameOrPath = null)
		{
			StringBuilder output = new StringBuilder();
			// When the name is given but not found, the result is an empty string after Find's
			// message.
			if (nameOrPath != null)
			{
				GameObject go = Find(nameOrPath);
				if (go != null)
					Print(go.transform, 0, output);
			}
			else
				foreach (GameObject go in Engine.RootObjects())
					Print(go.transform, 0, output);
			return output.ToString();
		}

		static void Print(Transform t, int depth, StringBuilder output)
		{
			// An inactive object is left out together with all of its children.
			if (!t.gameObject.activeInHierarchy)
				return;
			// Two spaces per depth level, so the tree shape shows in plain text.
			output.Append(' ', depth * 2).Append(t.name);
			Text text = t.GetComponent<Text>();
			if (text != null && !string.IsNullOrEmpty(text.text))
				output.Append(" \"").Append(text.text.Replace("\n", "\\n")).Append('"');
			Image image = t.GetComponent<Image>();
			if (image != null && image.sprite != null)
				output.Append(" [sprite ").Append(image.sprite.name).Append(']');
			Slider slider = t.GetComponent<Slider>();
			if (slider != null)
				output.Append(" [slider ").Append(slider.value.ToString("0.##", CultureInfo.InvariantCulture)).Append(']');
			Toggle toggle = t.GetComponent<Toggle>();
			if (toggle != null)
				output.Append(toggle.isOn ? " [on]" : " [off]");
			InputField input = t.GetComponent<InputField>();
			if (input != null)
				output.Append(" [input \"").Append(input.text).Append("\"]");
			MeshRenderer mesh = t.GetComponent<MeshRenderer>();
			if (mesh != null)
				output.Append(" [materials ").Append(string.Join(", ", Array.ConvertAll(mesh.sharedMaterials, m => m.name)))
					.Append("; cast shadows ").Append(mesh.shadowCastingMode).Append("; receive shadows ").Append(mesh.receiveShadows ? "on]" : "off]");
			output.Append('\n');
			for (int i = 0; i < t.childCount; i++)
				Print(t.GetChild(i), depth + 1, output);
		}
	}
}
