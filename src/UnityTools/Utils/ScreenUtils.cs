using UnityEngine;

namespace UnityTools.Utils
{
	/// <summary>
	/// Physical dimensions of the screen (DPI, diagonal, pixel/inch conversions).
	/// </summary>
	public static class ScreenUtils
	{
		/// <summary>
		/// DPI used when the platform does not report any (Screen.dpi is 0).
		/// </summary>
		private const float FallbackDpi = 96f;

		/// <summary>
		/// Screen DPI, never 0.
		/// </summary>
		public static float Dpi
		{
			get
			{
				float dpi = Screen.dpi;
				return (dpi > 0 ? dpi : FallbackDpi);
			}
		}

		/// <summary>
		/// Screen diagonal in inches.
		/// </summary>
		public static float DiagonalInches
		{
			get
			{
				float width = Screen.width;
				float height = Screen.height;
				return Mathf.Sqrt(width * width + height * height) / Dpi;
			}
		}

		/// <summary>
		/// Screen height in pixels.
		/// </summary>
		public static int HeightPixels
		{
			get
			{
				return Screen.height;
			}
		}

		public static float PixelsToInches(int pixels)
		{
			return pixels / Dpi;
		}

		public static float InchesToPixels(float inches)
		{
			return inches * Dpi;
		}
	}
}
