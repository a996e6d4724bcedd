using System;

namespace UnityTools.Utils
{
	/// <summary>
	/// GPS helpers.
	/// </summary>
	public static class GpsUtils
	{
		/// <summary>
		/// Mean radius of the Earth in metres.
		/// </summary>
		private const double EarthRadius = 6371000d;

		/// <summary>
		/// Great-circle (haversine) distance of two GPS positions in metres.
		/// </summary>
		public static double Distance(double lat1, double lng1, double lat2, double lng2)
		{
			double dLat = ToRadians(lat2 - lat1);
			double dLng = ToRadians(lng2 - lng1);

			double a = Math.Sin(dLat / 2) * Math.Sin(dLat / 2) +
				Math.Cos(ToRadians(lat1)) * Math.Cos(ToRadians(lat2)) * Math.Sin(dLng / 2) * Math.Sin(dLng / 2);

			return EarthRadius * 2 * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a));
		}

		private static double ToRadians(double degrees)
		{
			return degrees * Math.PI / 180d;
		}
	}
}
