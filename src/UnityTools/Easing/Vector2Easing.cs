/*
 * Eases a Vector2 from start to end by running the same curve separately on x and y, with shared
 * time and duration, so both components arrive together. Update must be called repeatedly. After
 * the call that reaches the duration, Update returns false and Value keeps the final vector.
 */
using UnityEngine;

namespace UnityTools.Easing
{
	/// <summary>
	/// Easing pro easing 2D vektorů (MUSÍ BÝT OVLÁDÁN PRŮBĚŽNĚ!).
	/// </summary>
	public class Vector2Easing
	{
		private bool finished;
		private Vector2 begin;
		private Vector2 change;
		private float duration;
		private Vector2 value;
		private float time;

		private EasingFunction easingFunction;

		public Vector2Easing(Vector2 from, Vector2 to, float duration, EasingType easingType)
		{
			finished = false;
			begin = from;
			// Going from (1, 1) to (4, 3) gives change (3, 2), and each component is passed to the
			// curve separately.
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

		public Vector2 Value
		{
			get
			{
				return value;
			}
		}
	}
}
