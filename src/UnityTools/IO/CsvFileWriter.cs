using System;
using System.Text;
using System.IO;

namespace UnityTools.IO
{
	/// <summary>
	/// Jednoduchý přístup k souborům CSV ve formě jednotlivých řádků CsvRow.
	/// </summary>
	public class CsvFileWriter : StreamWriter
    {
        public CsvFileWriter(Stream stream) : base(stream)
        { }

        public CsvFileWriter(string filename) : base(filename)
        { }

        /// <summary>
        /// Values must be non-null. One holding a quote, comma, CR or LF is quoted with its quotes
        /// doubled: say "hi" becomes "say ""hi""".
        /// </summary>
        public void WriteRow(CsvRow row)
        {
            StringBuilder builder = new StringBuilder();

            bool firstColumn = true;
            foreach (string value in row)
            {
                /// Add separator if this isn't the first value
                if (!firstColumn)
                    builder.Append(',');

                /// Implement special handling for values that contain comma, quote or line break
                /// Enclose in quotes and double up any double quotes
                if (value.IndexOfAny(new char[] { '"', ',', '\r', '\n' }) != -1)
                    builder.AppendFormat("\"{0}\"", value.Replace("\"", "\"\""));
                else
                    builder.Append(value);

                firstColumn = false;
            }
            // LineText keeps the line without the terminator that WriteLine adds.
            row.LineText = builder.ToString();
            WriteLine(row.LineText);
        }
    }
}
