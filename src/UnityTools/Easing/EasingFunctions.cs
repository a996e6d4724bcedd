/*
 * Holds the easing curves and maps each EasingType value to one of them. Every curve takes elapsed
 * time t, start value b, total change c and duration d, and returns b at t = 0 and b + c at t = d
 * (InElastic only approximately at t = 0). Every curve divides by d, so d must not be zero.
 */
using UnityEngine;

namespace UnityTools.Easing
{
    public class EasingFunctions
    {
        /// <summary>
        /// Any EasingType not listed falls through to Linear after the switch.
        /// </summary>
        public static EasingFunction Get(EasingType easingType)
        {
            switch(easingType)
            {
                case EasingType.Linear:
                    return Linear;
                case EasingType.InCubic:
                    return InCubic;
                case EasingType.OutCubic:
                    return OutCubic;
                case EasingType.InOutCubic:
                    return InOutCubic;
                case EasingType.InQuad:
                    return InQuad;
                case EasingType.OutQuad:
                    return OutQuad;
                case EasingType.InOutQuad:
                    return InOutQuad;
                case EasingType.OutElastic:
                    return OutElastic;
                case EasingType.InElastic:
                    return InElastic;
                case EasingType.InOutElastic:
                    return InOutElastic;
            };

            return Linear;
        }

        public static float Linear(float t, float b, float c, float d)
        {
            // Example: t = 1, b = 0, c = 10, d = 4 gives 2.5.
            return c * t / d + b;
        }

        public static float InCubic(float t, float b, float c, float d)
        {
            // Normalizes t to progress between 0 and 1 before cubing; at halfway this gives b +
            // c/8.
            t /= d;
            return c * t * t * t + b;
        }
        public static float OutCubic(float t, float b, float c, float d)
        {
            t /= d;
            // Shifts progress to the range -1..0, so the curve rises fast and then flattens; at
            // halfway it gives b + 0.875c.
            t--;
            return c * (t * t * t + 1) + b;
        }
        public static float InOutCubic(float t, float b, float c, float d)
        {
            // t now runs from 0 to 2; the first half eases in to b + c/2 at t = 1, and the second
            // half eases out to b + c.
            t /= d / 2;
            if (t < 1)
            {
                return c / 2 * t * t * t + b;
            }

            t -= 2;
            return c / 2 * (t * t * t + 2) + b;
        }
        public static float InQuad(float t, float b, float c, float d)
        {
            t /= d;
            return c * t * t + b;
        }
        public static float OutQuad(float t, float b, float c, float d)
        {
            t /= d;
            // Equals c(2t − t²) + b; at halfway it gives b + 0.75c.
            return -c * t * (t - 2) + b;
        }
        public static float InOutQuad(float t, float b, float c, float d)
        {
            t /= d / 2;
            if (t < 1)
            {
                return c / 2 * t * t + b;
            }

            // Shifts the second half to 0..1; at its start this gives b + c/2, joining the first
            // half smoothly.
            t--;
            return -c / 2 * (t * (t - 2) - 1) + b;
        }
        public static float OutElastic(float t, float b, float c, float d)
        {
            // Returns the target directly at full progress instead of evaluating the oscillating
            // term.
            if ((t = t / d) == 1f)
            {
                return b + c;
            }

            // The period p is 0.3 of the duration, and the quarter-period shift s makes the sine
            // equal -1 at t = 0, so the curve starts at b.
            float p = d * 0.3f;
            float s = p / 4;

            return (c * Mathf.Pow(2, -10 * t) * Mathf.Sin((t * d - s) * (2 * Mathf.PI) / p) + c + b);
        }
        public static float InElastic(float t, float b, float c, float d)
        {
            if ((t = t / d) == 1)
            {
                return b + c;
            }

            float p = d * 0.3f;
            float s = p / 4;

            // The t -= 1 inside the call shifts progress to -1..0 before the sine reads it, so the
            // oscillation grows toward the end.
            return -(c * Mathf.Pow(2, 10 * (t -= 1)) * Mathf.Sin((t * d - s) * (2 * Mathf.PI) / p)) + b;
        }
        public static float InOutElastic(float t, float b, float c, float d)
        {
            // Progress is measured in half durations here, so 2 means the end.
            if ((t = t / (d / 2)) == 2)
            {
                return b + c;
            }

            // Uses a longer period, 0.45 of the duration; t < 1 selects the first half.
            float p = d * (0.3f * 1.5f);
            float s = p / 4;

            if (t < 1)
            {
                return -0.5f * (c * Mathf.Pow(2, 10 * (t -= 1)) * Mathf.Sin((t * d - s) * (2 * Mathf.PI) / p)) + b;
            }

            return c * Mathf.Pow(2, -10 * (t -= 1)) * Mathf.Sin((t * d - s) * (2 * Mathf.PI) / p) * 0.5f + c + b;
        }
    }
}
