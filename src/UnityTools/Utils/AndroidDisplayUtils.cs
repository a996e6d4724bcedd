using UnityEngine;

namespace UnityTools.Utils
{
	/// <summary>
	/// Android display information.
	/// </summary>
	public static class AndroidDisplayUtils
	{
		/// <summary>
		/// Density of the display in DPI.
		/// </summary>
		/// <remarks>
		/// On a device this is Android's DisplayMetrics.densityDpi (read through AndroidJavaObject);
		/// there is no Android runtime here, so it is the DPI that Unity reports (Screen.dpi).
		/// </remarks>
		public static float DensityDPI
		{
			get
			{
				return Screen.dpi;
			}
		}
	}
}
