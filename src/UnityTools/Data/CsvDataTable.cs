/*
 * Holds a table of string rows keyed by column names, and reads it from and writes it to delimited
 * text. Parsing splits the text into lines and turns each line into fields through
 * CsvUtils.ParseCsvRow. Column names come from the first row or are generated as spreadsheet-style
 * letters, and each remaining row is wrapped in a ListDataRow built with one name-to-index
 * dictionary. Serialization walks the keys in order and looks each value up by name, so the keys
 * list and the mapping are always rebuilt together. Rows added through AddRow are fitted to the
 * key count, while parsed rows keep however many fields their line had.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityTools.Xml;
using UnityTools.Utils;

namespace UnityTools.Data
{
    public class CsvDataTable : DataTable
    {
        /// <summary>
        /// Column names in column order; serialized output follows this order.
        /// </summary>
        protected List<string> keys;
        protected Dictionary<string, int> keyToIndexMapping;

        /// <summary>
        /// Constructor for CsvDataTable that creates it from csv file
        /// </summary>
        public CsvDataTable(string csvFile, bool firstRowAsKeys = true, char separator = ';', bool parseQuotes = true)
        {
            //Parse
            ParseCsvFile(csvFile, firstRowAsKeys, separator, parseQuotes);
        }

        /// <summary>
        /// Copies the given names into a new list and starts with no rows.
        /// </summary>
        public CsvDataTable(params string[] keys)
        {
            this.keys = new List<string>();
            for (int i = 0; i < keys.Length; i++)
            {
                this.keys.Add(keys[i]);
            }
            this.keyToIndexMapping = GenerateKeyToIndexMapping(this.keys);
            this.rows = new List<DataRow>();
        }

        /// <summary>
        /// Starts with no columns, so AddRow on this table produces rows with no values until keys
        /// exist.
        /// </summary>
        public CsvDataTable()
        {
            this.keys = new List<string>();
            this.keyToIndexMapping = GenerateKeyToIndexMapping(this.keys);
            this.rows = new List<DataRow>();
        }

        public CsvDataTable(List<string> keys)
        {
            this.keys = new List<string>();
            for (int i = 0; i < keys.Count; i++)
            {
                this.keys.Add(keys[i]);
            }
            this.keyToIndexMapping = GenerateKeyToIndexMapping(this.keys);
            this.rows = new List<DataRow>();
        }

        /// <summary>
        /// Serializes this data table to a csv format.
        /// </summary>
        public string SerializeCsv(bool keysAsFirstRow = true, char separator = ';', bool useQuotes = true)
        {
            //Builder for performance
            StringBuilder builder = new StringBuilder();

            //Serialize keys as 'ColumnA;ColumnB;...'
            int rowIndex = 0;
            // rowIndex counts lines already written, so a newline goes before every line but the
            // first and none trails the output.
            if (keysAsFirstRow)
            {
                SerializeKeys(builder, separator, useQuotes);
                rowIndex++;
            }

            //Serialize all rows, line by line
            for (int i = 0; i < this.RowCount; i++)
            {
                DataRow row = this.GetRow(i);
                //Separate with new lines
                if (rowIndex > 0)
                {
                    builder.Append("\n");
                }
                //Serialize row
                SerializeDataRow(row, builder, separator, useQuotes);
                rowIndex++;
            }
            //Return result
            return builder.ToString();
        }

        /// <summary>
        /// Uses the default options: a header row, the ';' separator and quoting.
        /// </summary>
        public override string Serialize()
        {
            return SerializeCsv();
        }

        /// <summary>
        /// Clears keys, mapping and rows, then parses with the same defaults Serialize writes, so
        /// the header written by Serialize becomes the keys again; it reports true whatever the
        /// input.
        /// </summary>
        public override bool Deserialize(string serialized)
        {
            keys = new List<string>();
            keyToIndexMapping = GenerateKeyToIndexMapping(keys);
            rows = new List<DataRow>();
            ParseCsvFile(serialized, true, ';', true);
            return true;
        }

        public virtual List<string> Keys
        {
            get
            {
                return this.keys;
            }
        }

        /// <summary>
        /// Gets count of columns in the data set.
        /// </summary>
        public virtual int ColumnCount
        {
            get
            {
                return Keys.Count;
            }
        }

        /// <summary>
        /// Converts index to column name.
        /// </summary>
        public virtual string ColumnIndexToKey(int columnIndex)
        {
            // Negative or out-of-range indexes give an empty string instead of throwing.
            if (Keys != null && columnIndex >= 0 && columnIndex < Keys.Count)
            {
                return Keys[columnIndex];
            }
            return string.Empty;
        }

        /// <summary>
        /// Adds row to the end of data table.
        /// </summary>
        public virtual void AddRow(List<string> data)
        {
            AddRow(data.ToArray());
        }

        /// <summary>
        /// Adds row to the end of data table.
        /// </summary>
        public virtual void AddRow(params string[] data)
        {
            // The row always has exactly keys.Count values: missing ones become empty strings and
            // extras are dropped, so three keys and data "a","b" give "a","b","".
            List<string> rowData = new List<string>();
            for (int i = 0; i < keys.Count; i++)
            {
                if (i < data.Length)
                {
                    rowData.Add(data[i]);
                }
                else
                {
                    rowData.Add(string.Empty);
                }
            }
            DataRow row = new ListDataRow(keyToIndexMapping, rowData);
            base.AddRow(row);
        }

        /// <summary>
        /// Serializes data row.
        /// </summary>
        private void SerializeDataRow(DataRow row, StringBuilder builder, char separator, bool useQuotes)
        {
            bool first = true;

            for (int i = 0; i < keys.Count; i++)
            {
                string key = keys[i];
                string value = row[key];

                if (!first)
                    builder.Append(separator);

                first = false;

                // A value is quoted only when it contains a quote or the separator, with inner
                // quotes doubled, so a;"b is written as "a;""b".
                if (useQuotes && (value.IndexOfAny(new char[] { '\"', separator }) != -1))
                {
                    builder.AppendFormat("\"{0}\"", value.Replace("\"", "\"\""));
                }
                else
                {
                    builder.Append(value);
                }
            }
        }

        /// <summary>
        /// Serializes keys.
        /// </summary>
        private void SerializeKeys(StringBuilder builder, char separator, bool useQuotes)
        {
            bool first = true;

            for (int i = 0; i < keys.Count; i++)
            {
                string key = keys[i];

                if (!first)
                    builder.Append(separator);

                first = false;

                // Keys follow the same quoting rule as values.
                if (useQuotes && (key.IndexOfAny(new char[] { '\"', separator }) != -1))
                    builder.AppendFormat("\"{0}\"", key.Replace("\"", "\"\""));
                else
                    builder.Append(key);
            }
        }

        /// <summary>
        /// Parses csv file into the data set.
        /// </summary>
        private void ParseCsvFile(string csvFile, bool firstRowAsKeys, char separator, bool parseQuotes)
        {
            // Only rows are reset here; keys and mapping are replaced after all lines are parsed.
            rows = new List<DataRow>();

            // Lines may end with either LF or CRLF.
            string[] lines = csvFile.Split(new string[] { "\n", "\r\n" }, StringSplitOptions.None);
            List<List<string>> parsedCsv = new List<List<string>>();
            for (int i = 0; i < lines.Length; i++)
            {
                string line = lines[i];
                List<string> parsedRow = CsvUtils.ParseCsvRow(line, separator, parseQuotes);
                // Lines that yield no fields are skipped and never count as the header line.
                if (parsedRow.Count > 0)
                {
                    parsedCsv.Add(parsedRow);
                }
            }

            keys = GenerateKeys(parsedCsv, firstRowAsKeys);
            keyToIndexMapping = GenerateKeyToIndexMapping(keys);

            // Skips the header row when it supplied the keys; a header-only text gives columns and
            // no rows.
            int keysOffset = firstRowAsKeys ? 1 : 0;
            for (int i = keysOffset; i < parsedCsv.Count; i++)
            {
                // Parsed rows are not padded or trimmed to the key count, unlike rows from AddRow.
                DataRow row = new ListDataRow(keyToIndexMapping, parsedCsv[i]);
                rows.Add(row);
            }
        }

        /// <summary>
        /// Generates keys for the data set.
        /// </summary>
        private List<string> GenerateKeys(List<List<string>> parsedCsv, bool firstRowAsKeys)
        {
            List<string> keys = null;
            // With no parsed rows this branch is skipped and the other finds width 0, so the table
            // ends with no columns.
            if (firstRowAsKeys && parsedCsv.Count > 0)
            {
                keys = new List<string>(parsedCsv[0].ToArray());
            }
            else
            {
                //Zjistit sirku tabulky (col count)
                int width = 0;
                for (int i = 0; i < parsedCsv.Count; i++)
                {
                    if (parsedCsv[i].Count > width)
                        width = parsedCsv[i].Count;
                }

                //Generovat key nazvy (A, B, C, ..., AA, AB, ...)
                keys = new List<string>();
                // Generated names cover the widest row, so every field of every row has a column.
                for (int i = 0; i < width; i++)
                {
                    keys.Add(ExcelColumnIndexToName(i));
                }
            }

            //Trim keys
            for (int i = 0; i < keys.Count; i++)
            {
                // Trimming happens before the mapping is built, so lookups must use the trimmed
                // names.
                keys[i] = keys[i].Trim();
            }

            return keys;
        }

        /// <summary>
        /// Converts Excel index to column name.
        /// </summary>
        private string ExcelColumnIndexToName(int index)
        {
            string name = string.Empty;
            if (index < 0)
            {
                return name;
            }

            int exp = 26;
            // pow is the letter count minus one, and the subtracted term removes the count of all
            // shorter names, leaving the position among names of pow+1 letters; for example 25
            // gives pow 0 and stays 25.
            int pow = (int)Math.Floor(Math.Log((index * (exp - 1) / exp) + 1, exp));
            index -= (int)(Math.Pow(exp, pow) - 1) * exp / (exp - 1);

            // Runs pow+1 times, writing base-26 digits right to left with 0 as 'A'; for 25 it
            // writes 'Z' once and stops.
            for (int i = pow + 1; index + i > 0; --i)
            {
                name = ((char)(65 + (index % exp))) + name;
                index /= exp;
            }
            return name;
        }

        /// <summary>
        /// Generates key-to-index mapping.
        /// </summary>
        private Dictionary<string, int> GenerateKeyToIndexMapping(List<string> keys)
        {
            Dictionary<string, int> mapping = new Dictionary<string, int>();
            for (int i = 0; i < keys.Count; i++)
            {
                string key = keys[i];
                // Duplicate names keep the index of their last occurrence.
                mapping[key] = i;
            }
            return mapping;
        }
    }
}
