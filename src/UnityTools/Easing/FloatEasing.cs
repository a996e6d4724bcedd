/*
 * Eases one float from a start to an end value over a duration, using Linear unless another
 * EasingType is given. Update must be called repeatedly: each call adds the time step, clamps time
 * at the duration and recomputes Value. It returns false on every call after the one that reaches
 * the end.
 */
using UnityEngine;

namespace UnityTools.Easing
{
	/// <summary>
	/// Easing pro float proměnnou (MUSÍ BÝT OVLÁDÁN PRŮBĚŽNĚ!).
	/// </summary>
	public class FloatEasing
	{
		private bool finished;
		private float begin;
		private float change;
		private float duration;
		private float value;
		private float time;

		private EasingFunction easingFunction;

		public FloatEasing(float from, float to, float duration, EasingType easingType = EasingType.Linear)
		{
			finished = false;
			begin = from;
			// Stored as a change because the curves take a start and a change; going from 2 to 5
			// gives 3.
			change = to - from;
			this.duration = duration;
			value = from;
			time = 0;
			easingFunction = EasingFunctions.Get(easingType);
		}

		public bool Update()
		{
			return Update(UnityEngine.Time.deltaTime);
		}

		public bool Update(float deltaTime)
		{
			if (finished)
			{
				return false;
			}

			time += deltaTime;
			// Clamping makes the final Value the curve's end point, b + change, instead of a point
			// past the duration.
			if (time >= duration)
			{
				time = duration;
				finished = true;
			}

			value = easingFunction(time, begin, change, duration);

			return true;
		}

		public float Time
		{
			get
			{
				return time;
			}
		}

		public bool Finished
		{
			get
			{
				return finished;
			}
		}

		public float Value
		{
			get
			{
				return value;
			}
		}
	}
}
