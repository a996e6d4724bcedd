/*
 * A CanvasScaler whose constant-physical-size mode takes its DPI from a positive forced value when
 * one is set. Otherwise it uses Screen.dpi, or AndroidDisplayUtils.DensityDPI on Android, and
 * falls back to m_FallbackScreenDPI when that is zero.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UnityTools.UI
{
	public class DpiCanvasScaler : CanvasScaler
	{
		private float forcedDpi = 0;

		public float ForcedDpi
		{
			get
			{
				return forcedDpi;
			}
			set
			{
				if (forcedDpi != value)
				{
					forcedDpi = value;
					// Handle reruns scaling at once so the new DPI applies; assigning the same
					// value does nothing.
					Handle();
				}
			}
		}

		protected override void HandleConstantPhysicalSize()
		{
			float currentDpi = Screen.dpi;

			if (Application.platform == RuntimePlatform.Android)
			{	
				currentDpi = UnityTools.Utils.AndroidDisplayUtils.DensityDPI;
			}

			if (forcedDpi > 0)
			{
				currentDpi = forcedDpi;
			}

			float dpi = (currentDpi == 0 ? m_FallbackScreenDPI : currentDpi);
			float targetDPI = 1f;
			switch (m_PhysicalUnit)
			{
				case Unit.Centimeters: targetDPI = 2.54f; break;
				case Unit.Millimeters: targetDPI = 25.4f; break;
				case Unit.Inches: targetDPI = 1; break;
				case Unit.Points: targetDPI = 72; break;
				case Unit.Picas: targetDPI = 6; break;
			}

			// Example: 320 dpi with Points gives a scale factor of 320 / 72 ≈ 4.44.
			SetScaleFactor(dpi / targetDPI);
			SetReferencePixelsPerUnit(m_ReferencePixelsPerUnit * targetDPI / m_DefaultSpriteDPI);
		}
	}
}
