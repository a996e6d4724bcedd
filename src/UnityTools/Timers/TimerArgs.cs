using System;

namespace UnityTools.Timers
{
	/// <summary>
	/// Timer arguments.
	/// </summary>
	public class TimerArgs : EventArgs
	{
		/// <summary>
		/// Delay.
		/// </summary>
		private float delay;

		/// <summary>
		/// Repeat count.
		/// </summary>
		private long repeatCount;

		/// <summary>
		/// Delta time.
		/// </summary>
		private float deltaTime;

		/// <summary>
		/// Total time.
		/// </summary>
		private float totalTime;

		/// <summary>
		/// Iterations.
		/// </summary>
		private long iterations;

		/// <summary>
		/// Initializes a new instance of the <see cref="UnityTools.Timers.TimerArgs"/> class.
		/// </summary>
		/// <param name="delay">Delay.</param>
		/// <param name="repeatCount">Repeat count.</param>
		/// <param name="deltaTime">Delta time.</param>
		/// <param name="totalTime">Total time.</param>
		/// <param name="iterations">Iterations.</param>
		public TimerArgs(float delay, long repeatCount, float deltaTime, float totalTime, long iterations)
		{
			this.delay = delay;
			this.repeatCount = repeatCount;
			this.deltaTime = deltaTime;
			this.totalTime = totalTime;
			this.iterations = iterations;
		}

		/// <summary>
		/// Gets the delay.
		/// </summary>
		/// <value>The delay.</value>
		public float Delay
		{
			get
			{
				return delay;
			}
		}

		/// <summary>
		/// Gets the repeat count.
		/// </summary>
		/// <value>The repeat count.</value>
		public long RepeatCount
		{
			get
			{
				return repeatCount;
			}
		}

		/// <summary>
		/// Gets the delta time.
		/// </summary>
		/// <value>The delta time.</value>
		public float DeltaTime
		{
			get
			{
				return deltaTime;
			}
		}

		/// <summary>
		/// Gets the total time.
		/// </summary>
		/// <value>The total time.</value>
		public float TotalTime
		{
			get
			{
				return totalTime;
			}
		}

		/// <summary>
		/// Gets the iterations.
		/// </summary>
		/// <value>The iterations.</value>
		public long Iterations
		{
			get
			{
				return iterations;
			}
		}
	}
}
