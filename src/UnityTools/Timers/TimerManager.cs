using System.Collections.Generic;
using UnityEngine;

namespace UnityTools.Timers
{
	/// <summary>
	/// Timer manager.
	/// </summary>
	public class TimerManager : MonoBehaviour
	{
		/// <summary>
		/// Static timer list.
		/// </summary>
		private static List<Timer> timers;

		public TimerManager()
		{
			Validate();
		}

		/// <summary>
		/// Timeout the specified delay and callback.
		/// </summary>
		/// <param name="delay">Delay.</param>
		/// <param name="callback">Callback.</param>
		public static void Timeout(float delay, TickDelegate callback)
		{
			Timer timer = new Timer(delay, 1);
			timer.Tick += callback;
			timer.Start();
		}

		/// <summary>
		/// Registers the timer.
		/// </summary>
		/// <param name="timer">Timer.</param>
		public static void RegisterTimer(Timer timer)
		{
			Validate();

			timers.Add(timer);
		}

		/// <summary>
		/// Releases the timer.
		/// </summary>
		/// <param name="timer">Timer.</param>
		public static void ReleaseTimer(Timer timer)
		{
			Validate();

			timers.Remove(timer);
		}

		/// <summary>
		/// Update the specified deltaTime.
		/// </summary>
		/// <param name="deltaTime">Delta time.</param>
		public static void Update(float deltaTime)
		{
			Validate();

			foreach (Timer timer in timers.ToArray())
			{
				timer.Update(deltaTime);
			}
		}

		/// <summary>
		/// Validates timer manager
		/// </summary>
		private static void Validate()
		{
			if (timers == null)
			{
				timers = new List<Timer>();

				GameObject gameObject = new GameObject();
				gameObject.name = "TimerManager";
				DontDestroyOnLoad(gameObject);
				gameObject.AddComponent<TimerManager>();
			}
		}

		/// <summary>
		/// Called when MonoBehaviour is being updated.
		/// </summary>
		private void Update()
		{
			Update(Time.deltaTime);
		}
	}
}
