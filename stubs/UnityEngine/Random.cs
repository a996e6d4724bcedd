// Stand-in for UnityEngine.Random (Unity engine): only the members that src/ calls, over one seedable generator.
using System;

namespace UnityEngine
{
	public static class Random
	{
		static System.Random generator = new System.Random();

		/// <summary>Restarts the generator so that the same draws follow again.</summary>
		public static void InitState(int seed)
		{
			generator = new System.Random(seed);
		}

		/// <summary>A number in 0..1, both ends included.</summary>
		public static float value
		{
			get { return (float)(generator.Next(0, (1 << 24) + 1) / (double)(1 << 24)); }
		}

		/// <summary>A float in min..max, both ends included.</summary>
		public static float Range(float min, float max)
		{
			return min + (max - min) * value;
		}

		/// <summary>An int from min up to max, max excluded; min when the range is empty.</summary>
		public static int Range(int min, int max)
		{
			if (max > min)
			{
				return generator.Next(min, max);
			}
			if (max < min)
			{
				return generator.Next(max + 1, min + 1);
			}
			return min;
		}

		/// <summary>A point inside the sphere of radius 1.</summary>
		public static Vector3 insideUnitSphere
		{
			get
			{
				while (true)
				{
					Vector3 p = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
					if (p.sqrMagnitude <= 1f)
					{
						return p;
					}
				}
			}
		}
	}
}
