/*
 * Eases a Vector3 from start to end by running the same curve on x, y and z, with shared time and
 * duration, so all three components finish on the same update. Update must be called repeatedly.
 * Once the duration is reached, later calls return false and Value keeps the final vector.
 */
using UnityEngine;

namespace UnityTools.Easing
{
	/// <summary>
	/// Easing pro easing 3D vektorů (MUSÍ BÝT OVLÁDÁN PRŮBĚŽNĚ!).
	/// </summary>
	public class Vector3Easing
	{
		private bool finished;
		private Vector3 begin;
		private Vector3 change;
		private float duration;
		private Vector3 value;
		private float time;

		private EasingFunction easingFunction;

		public Vector3Easing(Vector3 from, Vector3 to, float duration, EasingType easingType)
		{
			finished = false;
			begin = from;
			// Going from (0, 0, 0) to (2, 4, 6) gives change (2, 4, 6).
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
			// The clamp makes the last computed vector exactly begin plus change.
			if (time >= duration)
			{
				time = duration;
				finished = true;
			}

			value.x = easingFunction(time, begin.x, change.x, duration);
			value.y = easingFunction(time, begin.y, change.y, duration);
			value.z = easingFunction(time, begin.z, change.z, duration);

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

		public Vector3 Value
		{
			get
			{
				return value;
			}
		}
	}
}
