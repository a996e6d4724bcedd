using System;
using System.IO;

namespace UnityTools.IO
{
	/// <summary>
	/// Jednoduchý přístup k souborům CSV ve formě jednotlivých řádků CsvRow.
	/// </summary>
    public class CsvFileReader : StreamReader
    {
        public CsvFileReader(Stream stream) : base(stream)
        { }

        public CsvFileReader(string filename) : base(filename)
        { }

        /// <summary>
        /// Fills row in place, overwriting existing items and removing extras, so one row can be
        /// reused for every line.
        /// </summary>
        public bool ReadRow(CsvRow row)
        {
            row.LineText = ReadLine();
            // A blank line returns false just like end of stream, so reading stops there.
            if (String.IsNullOrEmpty(row.LineText))
            {
                return false;
            }

            int pos = 0;
            int columns = 0;

            while (pos < row.LineText.Length)
            {
                string value;

                /// Special handling for quoted field
                if (row.LineText[pos] == '"')
                {
                    /// Skip initial quote
                    pos++;

                    /// Parse quoted value
                    int start = pos;

                    // Runs past the line end while lines remain; ReadLine drops the terminator, so
                    // each join inserts a single \n.
                    while (pos < row.LineText.Length || !EndOfStream)
                    {
                        /// A quoted value goes on over a line break
                        if (pos == row.LineText.Length)
                            row.LineText += "\n" + ReadLine();

                        /// Test for quote character
                        if (row.LineText[pos] == '"')
                        {
                            /// Found one
                            pos++;

                            /// If two quotes together, keep one
                            /// Otherwise, indicates end of value
                            if (pos >= row.LineText.Length || row.LineText[pos] != '"')
                            {
                                // Step back onto the closing quote so the substring below excludes
                                // it.
                                pos--;
                                break;
                            }
                        }
                        // After a doubled quote this skips the second one, so it never ends the
                        // value.
                        pos++;
                    }
                    // For "a""b" the slice is a""b, giving a"b; text between the closing quote and
                    // the next comma is skipped below.
                    value = row.LineText.Substring(start, pos - start);
                    value = value.Replace("\"\"", "\"");
                }
                else
                {
                    /// Parse unquoted value
                    int start = pos;
                    while (pos < row.LineText.Length && row.LineText[pos] != ',')
                    {
                        pos++;
                    }
                    value = row.LineText.Substring(start, pos - start);
                }

                /// Add field to list
                if (columns < row.Count)
                    row[columns] = value;
                else
                    row.Add(value);
                columns++;

                /// Eat up to and including next comma
                while (pos < row.LineText.Length && row.LineText[pos] != ',')
                {
                    pos++;
                }
                if (pos < row.LineText.Length)
                    pos++;
            }

            /// Delete any unused items
            while (row.Count > columns)
                row.RemoveAt(columns);

            /// Return true if any columns read
            return (row.Count > 0);
        }
    }
}
