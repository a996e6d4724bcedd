// Stand-in for UnityEngine.Plane (Unity engine): only the members that src/ and the other stand-ins call.
using System;
using System.Globalization;

namespace UnityEngine
{
	public struct Plane
	{
		Vector3 normalValue;
		float distanceValue;

		/// <summary>The plane through inPoint facing inNormal (the normal is normalized).</summary>
		public Plane(Vector3 inNormal, Vector3 inPoint)
		{
			normalValue = inNormal.normalized;
			distanceValue = -Vector3.Dot(normalValue, inPoint);
		}

		public Vector3 normal { get { return normalValue; } }

		/// <summary>
		/// Where the ray meets the plane. True with enter = the distance along the ray when it hits in front of the origin;
		/// false with enter = 0 when the ray runs parallel, and false with a negative enter when the plane lies behind.
		/// </summary>
		public bool Raycast(Ray ray, out float enter)
		{
			float along = Vector3.Dot(ray.direction, normalValue);
			float toPlane = -Vector3.Dot(ray.origin, normalValue) - distanceValue;
			if (Math.Abs(along) < 1e-6f)
			{
				enter = 0f;
				return false;
			}
			enter = toPlane / along;
			return enter > 0f;
		}

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "(normal:{0}, distance:{1:F1})", normalValue, distanceValue);
		}
	}
}
