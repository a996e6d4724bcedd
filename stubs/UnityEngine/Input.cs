// Stand-in for UnityEngine.Input, Touch, TouchPhase, KeyCode and TouchScreenKeyboard (Unity engine): input state fed by
// the example program through stand-in-only setters; each frame takes a snapshot, so button and key edges last one frame.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public enum TouchPhase
	{
		Began,
		Moved,
		Stationary,
		Ended,
		Canceled
	}

	public enum KeyCode
	{
		None = 0,
		Escape = 27,
		S = 115
	}

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public float deltaTime { get; set; }
		public int tapCount { get; set; }
		public TouchPhase phase { get; set; }
	}

	public class TouchScreenKeyboard
	{
		/// <summary>Whether the on-screen keyboard is shown (settable in the stand-in: no keyboard ever shows by itself).</summary>
		public static bool visible { get; set; }
	}

	public static class Input
	{
		const int ButtonCount = 3;

		// What the example has fed; it takes effect at the start of the next frame.
		static Vector3 mouseFed;
		static readonly bool[] buttonsFed = new bool[ButtonCount];
		static float scrollFed;
		static readonly HashSet<KeyCode> keysFed = new HashSet<KeyCode>();
		static Touch[] fingersFed = new Touch[0];

		// The snapshot of the current frame.
		static float frameTime = float.NaN;
		static Vector3 framePosition;
		static readonly bool[] held = new bool[ButtonCount];
		static readonly bool[] pressed = new bool[ButtonCount];
		static readonly bool[] released = new bool[ButtonCount];
		static Vector2 frameScroll;
		static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		static Touch[] frameTouches = new Touch[0];
		static readonly Dictionary<int, Vector2> lastFingers = new Dictionary<int, Vector2>();

#pragma warning disable CA2255
		/// <summary>Hooks the per-frame work of input, triggers and mouse messages into the player loop, in Unity's order.</summary>
		[ModuleInitializer]
		internal static void HookFrames()
		{
			Engine.EarlyUpdate += Sync;
			Engine.EarlyUpdate += Physics.UpdateTriggers;
			Engine.EarlyUpdate += MouseEvents.Update;
		}
#pragma warning restore CA2255

		/// <summary>Takes the frame's snapshot once per frame, whoever asks first (the EarlyUpdate hook or a reader).</summary>
		static void Sync()
		{
			if (frameTime == Time.time)
				return;
			frameTime = Time.time;
			SyncTouches();
			bool touching = false;
			foreach (Touch t in frameTouches)
				touching |= t.phase != TouchPhase.Ended && t.phase != TouchPhase.Canceled;
			// As Unity on touch devices: the first touch drives the mouse position and button 0.
			if (frameTouches.Length > 0)
				mouseFed = frameTouches[0].position;
			framePosition = mouseFed;
			for (int b = 0; b < ButtonCount; b++)
			{
				bool now = buttonsFed[b] || (b == 0 && touching);
				pressed[b] = now && !held[b];
				released[b] = !now && held[b];
				held[b] = now;
			}
			frameScroll = new Vector2(0f, scrollFed);
			scrollFed = 0f;
			keysDown.Clear();
			keysDown.UnionWith(keysFed);
			keysFed.Clear();
		}

		/// <summary>Phases and deltas from the fingers fed: new finger Began, same place Stationary, elsewhere Moved, gone Ended (once).</summary>
		static void SyncTouches()
		{
			List<Touch> touches = new List<Touch>();
			Dictionary<int, Vector2> now = new Dictionary<int, Vector2>();
			List<Touch> kept = new List<Touch>();
			foreach (Touch fed in fingersFed)
			{
				Vector2 last;
				bool known = lastFingers.TryGetValue(fed.fingerId, out last);
				Touch t = fed;
				t.tapCount = 1;
				t.deltaTime = known ? Time.deltaTime : 0f;
				t.deltaPosition = known ? fed.position - last : Vector2.zero;
				if (fed.phase == TouchPhase.Canceled)
					t.phase = TouchPhase.Canceled;
				else
				{
					t.phase = !known ? TouchPhase.Began : t.deltaPosition == Vector2.zero ? TouchPhase.Stationary : TouchPhase.Moved;
					now[fed.fingerId] = fed.position;
					kept.Add(fed);
				}
				touches.Add(t);
			}
			foreach (KeyValuePair<int, Vector2> last in lastFingers)
				if (!now.ContainsKey(last.Key) && !touches.Exists(t => t.fingerId == last.Key))
					touches.Add(new Touch { fingerId = last.Key, position = last.Value, deltaTime = Time.deltaTime, tapCount = 1, phase = TouchPhase.Ended });
			lastFingers.Clear();
			foreach (KeyValuePair<int, Vector2> pair in now)
				lastFingers[pair.Key] = pair.Value;
			fingersFed = kept.ToArray();
			frameTouches = touches.ToArray();
		}

		// ---- stand-in only: fed by the example program ----

		/// <summary>Stand-in only: the mouse position (pixels, origin bottom-left) and which buttons are held, from the next frame on.</summary>
		public static void SetMouse(Vector3 position, bool left, bool right = false)
		{
			mouseFed = position;
			buttonsFed[0] = left;
			buttonsFed[1] = right;
		}

		/// <summary>Stand-in only: wheel movement (notches, + away from the user) reported in the next frame.</summary>
		public static void SetScroll(float dy)
		{
			scrollFed += dy;
		}

		/// <summary>Stand-in only: the fingers now on the screen (fingerId and position; phase Canceled cancels one).
		/// Phases and deltas are derived per frame; a finger left out is reported Ended for one frame.</summary>
		public static void SetTouches(params Touch[] touches)
		{
			fingersFed = (Touch[])touches.Clone();
		}

		/// <summary>Stand-in only: a key press, seen by GetKeyDown in the next frame.</summary>
		public static void PressKey(KeyCode key)
		{
			keysFed.Add(key);
		}

		// ---- Unity's API ----

		/// <summary>Device acceleration in g (settable in the stand-in: the example feeds it).</summary>
		public static Vector3 acceleration { get; set; }

		public static Vector3 mousePosition
		{
			get { Sync(); return framePosition; }
		}

		public static Vector2 mouseScrollDelta
		{
			get { Sync(); return frameScroll; }
		}

		public static Touch[] touches
		{
			get { Sync(); return (Touch[])frameTouches.Clone(); }
		}

		public static int touchCount
		{
			get { Sync(); return frameTouches.Length; }
		}

		public static Touch GetTouch(int index)
		{
			Sync();
			return frameTouches[index];
		}

		public static bool GetMouseButton(int button)
		{
			Sync();
			return held[CheckButton(button)];
		}

		public static bool GetMouseButtonDown(int button)
		{
			Sync();
			return pressed[CheckButton(button)];
		}

		public static bool GetMouseButtonUp(int button)
		{
			Sync();
			return released[CheckButton(button)];
		}

		public static bool GetKeyDown(KeyCode key)
		{
			Sync();
			return keysDown.Contains(key);
		}

		public static float GetAxis(string axisName)
		{
			Sync();
			if (axisName == "Mouse ScrollWheel")
				return frameScroll.y * 0.1f;
			throw new ArgumentException("Input Axis " + axisName + " is not setup.");
		}

		static int CheckButton(int button)
		{
			if (button < 0 || button >= ButtonCount)
				throw new ArgumentException("Invalid mouse button index.");
			return button;
		}
	}
}
