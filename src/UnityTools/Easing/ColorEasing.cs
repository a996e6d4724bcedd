/*
 * Moves a color from a start value to an end value over a set duration, easing each channel, alpha
 * included, with the same curve. The caller must call Update repeatedly, with the frame's delta
 * time or its own step. Each call advances time and recomputes Value, returning true up to and
 * including the call that reaches the duration. Every later call returns false and changes
 * nothing.
 */
using UnityEngine;

namespace UnityTools.Easing
{
	/// <summary>
	/// Easing platný pro barvy (MUSÍ BÝT OVLÁDÁN PRŮBĚŽNĚ!).
	/// </summary>
	public class ColorEasing
	{
		private bool finished;
		private Color begin;
		private float duration;
		private Color value;
		private float time;
		private float changeR;
		private float changeG;
		private float changeB;
		private float changeA;

		private EasingFunction easingFunction;

		public ColorEasing(Color from, Color to, float duration, EasingType easingType)
		{
			finished = false;
			begin = from;
			// Stores per-channel deltas because the curves take a start and a change; red going
			// from 0.2 to 0.8 gives changeR 0.6.
			changeR = to.r - from.r;
			changeG = to.g - from.g;
			changeB = to.b - from.b;
			changeA = to.a - from.a;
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
			// Clamping time to the duration makes the last update compute the curve at its end
			// point, where every curve returns begin plus change.
			if (time >= duration)
			{
				time = duration;
				finished = true;
			}

			value.r = easingFunction(time, begin.r, changeR, duration);
			value.g = easingFunction(time, begin.g, changeG, duration);
			value.b = easingFunction(time, begin.b, changeB, duration);
			value.a = easingFunction(time, begin.a, changeA, duration);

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

		public Color Value
		{
			get
			{
				return value;
			}
		}
	}
}
