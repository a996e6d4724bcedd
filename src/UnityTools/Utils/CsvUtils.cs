using System.Collections.Generic;
using System.Text;

namespace UnityTools.Utils
{
	/// <summary>
	/// CSV helpers.
	/// </summary>
	public static class CsvUtils
	{
		/// <summary>
		/// Splits one CSV line into its values. An empty line gives an empty list.
		/// With parseQuotes, a value wrapped in quotes may contain the separator, "" inside it stands for one quote,
		/// and the wrapping quotes are removed.
		/// </summary>
		public static List<string> ParseCsvRow(string line, char separator, bool parseQuotes)
		{
			List<string> values = new List<string>();

			if (string.IsNullOrEmpty(line))
			{
				return values;
			}

			StringBuilder value = new StringBuilder();
			bool quoted = false;

			for (int i = 0; i < line.Length; i++)
			{
				char c = line[i];

				if (parseQuotes && c == '"')
				{
					if (quoted && i + 1 < line.Length && line[i + 1] == '"')
					{
						value.Append('"');
						i++;
					}
					else
					{
						quoted = !quoted;
					}
				}
				else if (c == separator && !quoted)
				{
					values.Add(value.ToString());
					value.Length = 0;
				}
				else
				{
					value.Append(c);
				}
			}

			values.Add(value.ToString());

			return values;
		}
	}
}
