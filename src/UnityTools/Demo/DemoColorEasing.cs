/*
 * Repeatedly animates mainImage from one random color to another, shows the start and end colors
 * in fromImage and toImage, and tracks elapsed time on slider. StartEasing creates a ColorEasing
 * and Update advances it each frame. When Update reports the easing is over, it drops the easing
 * and schedules the next one two seconds later, so the cycle never stops.
 */
using UnityEngine;
using UnityTools.Utils;
using UnityTools.Timers;
using UnityEngine.UI;
using UnityTools.Easing;


namespace UnityTools.Demo
{
	/// <summary>
	/// Demo pro vykreslování easingu přechodu mezi dvěmi barvami.
	/// </summary>
    public class DemoColorEasing : MonoBehaviour
    {
        /// <summary>
        /// Static, so all instances share the curve, and a change applies from the next cycle.
        /// </summary>
        public static EasingType EasingType;

        public Image fromImage;
        public Image toImage;
        public Image mainImage;
		public Slider slider;

        public static float Interval = 5f;

		private ColorEasing easing;

		void Start()
		{
            // Update does nothing until this first cycle starts, because easing is still null.
            Invoke("StartEasing", 1);
        }

		void Update()
		{
			if (easing == null)
			{
				return;
			}
            
			if (easing.Update())
			{
                mainImage.color = easing.Value;
				slider.value = easing.Time;
			}
			else
			{
				// Clearing easing keeps Update from calling Invoke again on every frame while it
				// waits for the next cycle.
				easing = null;
				Invoke("StartEasing", 2f);
			}
		}

		private void StartEasing()
		{
			// The slider range matches the duration, because slider.value is set from easing.Time,
			// which stops at Interval.
			slider.maxValue = Interval;
            fromImage.color = ColorUtils.RandomColor(false);
            toImage.color = ColorUtils.RandomColor(false);

            easing = new ColorEasing(fromImage.color, toImage.color, Interval, EasingType);
        }
    }
}
