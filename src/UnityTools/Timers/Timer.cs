using System;

namespace UnityTools.Timers
{
	/// <summary>
	/// Timer.
	/// </summary>
	public class Timer : IDisposable
	{
		/// <summary>
		/// Occurs on tick.
		/// </summary>
		public event TickDelegate Tick;

		/// <summary>
		/// Occurs on elapsed.
		/// </summary>
		public event EventHandler<TimerArgs> Elapsed;

		/// <summary>
		/// Occurs on timer completed.
		/// </summary>
		public event EventHandler<TimerArgs> Completed;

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
		/// Completed iterations.
		/// </summary>
		private long iterations;

		/// <summary>
		/// Running flag.
		/// </summary>
		private bool running;

		/// <summary>
		/// Time counter.
		/// </summary>
		private float timeCounter;

		/// <summary>
		/// Initializes a new instance of the <see cref="UnityTools.Timers.Timer"/> class.
		/// </summary>
		/// <param name="delay">Delay.</param>
		/// <param name="repeatCount">Number of repeats.</param>
		public Timer(float delay, long repeatCount = 0)
		{
			this.delay = delay;
			this.repeatCount = repeatCount;

			TimerManager.RegisterTimer(this);

			Reset();
		}

		/// <summary>
		/// Resets the timer.
		/// </summary>
		public void Reset()
		{
			deltaTime = 0.0f;
			totalTime = 0.0f;
			iterations = 0;
			running = false;
			timeCounter = 0.0f;
		}

		/// <summary>
		/// Start with the specified delay.
		/// </summary>
		public void Start()
		{
			running = true;
		}

		/// <summary>
		/// Stop timer.
		/// </summary>
		public void Stop()
		{
			running = false;
			timeCounter = 0.0f;
		}

		/// <summary>
		/// Releases all resources of Timer.
		/// </summary>
		public void Dispose()
		{
			Tick = null;
			Elapsed = null;
			Completed = null;

			TimerManager.ReleaseTimer(this);
		}

		/// <summary>
		/// Update the specified deltaTime.
		/// </summary>
		/// <param name="deltaTime">Delta time.</param>
		public void Update(float deltaTime)
		{
			if (running)
			{
				this.deltaTime = deltaTime;
				totalTime += deltaTime;

				timeCounter += deltaTime;
				if (timeCounter >= delay)
				{
					timeCounter = 0.0f;
					Iteration();
				}
			}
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
		/// <value>The elapsed iterations.</value>
		public long Iterations
		{
			get
			{
				return iterations;
			}
		}

		/// <summary>
		/// Gets a value indicating whether this instance of <see cref="UnityTools.Timers.Timer"/> is running.
		/// </summary>
		/// <value><c>true</c> if running; otherwise, <c>false</c>.</value>
		public bool Running
		{
			get
			{
				return running;
			}
		}

		/// <summary>
		/// Called when timer ticks.
		/// </summary>
		protected virtual void OnTick()
		{
			TickDelegate tick = Tick;
			if (tick != null)
			{
				tick();
			}
		}

		/// <summary>
		/// Called when timer has elapsed.
		/// </summary>
		protected virtual void OnElapsed()
		{
			EventHandler<TimerArgs> elapsed = Elapsed;
			if (elapsed != null)
			{
				elapsed(this, new TimerArgs(delay, repeatCount, deltaTime, totalTime, iterations));
			}
		}

		/// <summary>
		/// Called when timer has completed.
		/// </summary>
		protected virtual void OnCompleted()
		{
			EventHandler<TimerArgs> completed = Completed;
			if (completed != null)
			{
				completed(this, new TimerArgs(delay, repeatCount, deltaTime, totalTime, iterations));
			}
		}

		/// <summary>
		/// Called on iteration.
		/// </summary>
		private void Iteration()
		{
			iterations++;

			OnTick();
			OnElapsed();

			if (repeatCount > 0 && iterations == repeatCount)
			{
				running = false;
				OnCompleted();
				Dispose();
			}
		}
	}
}
