using System.Globalization;
using UnityEngine;

namespace UnityTools.Utils
{
	/// <summary>
	/// Color helpers.
	/// </summary>
	public static class ColorUtils
	{
		/// <summary>
		/// Parses a color written as "RRGGBB" or "RRGGBBAA" (a leading '#' is allowed).
		/// Returns white when the text is not a valid color.
		/// </summary>
		public static Color HexToColor(string hex)
		{
			if (hex == null)
			{
				return Color.white;
			}

			hex = hex.Trim().TrimStart('#');
			if (hex.Length != 6 && hex.Length != 8)
			{
				return Color.white;
			}

			byte[] components = new byte[] { 255, 255, 255, 255 };
			for (int i = 0; i < hex.Length / 2; i++)
			{
				if (!byte.TryParse(hex.Substring(i * 2, 2), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out components[i]))
				{
					return Color.white;
				}
			}

			return new Color(components[0] / 255f, components[1] / 255f, components[2] / 255f, components[3] / 255f);
		}

		/// <summary>
		/// Random color; the alpha is random too when randomAlpha is set, otherwise 1.
		/// </summary>
		public static Color RandomColor(bool randomAlpha)
		{
			return new Color(Random.value, Random.value, Random.value, randomAlpha ? Random.value : 1f);
		}
	}
}
