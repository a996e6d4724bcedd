// Stand-in for UnityEngine.Rect (Unity engine): only the members that src/ and the other stand-ins call.
using System;
using System.Globalization;

namespace UnityEngine
{
	public struct Rect : IEquatable<Rect>
	{
		float xMinValue;
		float yMinValue;
		float widthValue;
		float heightValue;

		public Rect(float x, float y, float width, float height)
		{
			xMinValue = x;
			yMinValue = y;
			widthValue = width;
			heightValue = height;
		}

		/// <summary>
		/// Read-only in this stub, while Unity's Rect can set these.
		/// </summary>
		public float x { get { return xMinValue; } }
		public float y { get { return yMinValue; } }
		public float width { get { return widthValue; } }
		public float height { get { return heightValue; } }

		public Vector2 size
		{
			get { return new Vector2(widthValue, heightValue); }
		}

		public Vector2 center
		{
			get { return new Vector2(xMinValue + widthValue / 2f, yMinValue + heightValue / 2f); }
		}

		public Vector2 min { get { return new Vector2(xMin, yMin); } }
		public Vector2 max { get { return new Vector2(xMax, yMax); } }

		/// <summary>
		/// The smaller edge in this stub, while Unity's xMin is always x and its xMax is x + width,
		/// even for a negative width.
		/// </summary>
		public float xMin
		{
			get { return Math.Min(xMinValue, xMinValue + widthValue); }
		}

		public float yMin
		{
			get { return Math.Min(yMinValue, yMinValue + heightValue); }
		}

		public float xMax
		{
			get { return Math.Max(xMinValue, xMinValue + widthValue); }
		}

		public float yMax
		{
			get { return Math.Max(yMinValue, yMinValue + heightValue); }
		}

		/// <summary>True when the point lies inside: the min edges count, the max edges do not.</summary>
		public bool Contains(Vector2 point)
		{
			return point.x >= xMin && point.x < xMax && point.y >= yMin && point.y < yMax;
		}

		public bool Contains(Vector3 point)
		{
			return Contains(new Vector2(point.x, point.y));
		}

		public static bool operator ==(Rect a, Rect b) { return a.Equals(b); }
		public static bool operator !=(Rect a, Rect b) { return !a.Equals(b); }

		public bool Equals(Rect other)
		{
			return x.Equals(other.x) && y.Equals(other.y) && width.Equals(other.width) && height.Equals(other.height);
		}

		public override bool Equals(object other)
		{
			return other is Rect && Equals((Rect)other);
		}

		public override int GetHashCode()
		{
			return x.GetHashCode() ^ (width.GetHashCode() << 2) ^ (y.GetHashCode() >> 2) ^ (height.GetHashCode() >> 1);
		}

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", x, y, width, height);
		}
	}
}
