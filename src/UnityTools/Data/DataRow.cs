/*
 * Keeps string key/value rows and a table of them. Typed getters on each row parse stored text on
 * demand. The table filters and removes rows by key/value pairs. It writes rows to XML through
 * XmlBuilder and rebuilds them from XML as DictionaryDataRow instances, reading child elements in
 * key/value pairs. The file methods wrap Serialize and Deserialize with UTF-8 streams and record
 * any exception text in LastErrorMessage.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using UnityTools.Xml;

namespace UnityTools.Data
{
    /// <summary>
    /// Represents one row in a data table
    /// </summary>
    public abstract class DataRow
    {
        public abstract string this[string key] { get; set; }

        public abstract bool ContainsKey(string key);

        public abstract List<string> Keys { get; }

        public abstract int Count { get; }

        /// <summary>
        /// The default is returned only when the key is absent. A key that is present but holds an
        /// empty string returns that empty string.
        /// </summary>
        public string GetString(string key, string defaultValue = "")
        {
            if (ContainsKey(key))
            {
                return this[key];
            }
            return defaultValue;
        }

        public float GetFloat(string key, float defaultValue = 0)
        {
            if (ContainsKey(key))
            {
                // Parses with the current thread culture, so whether "1.5" is accepted depends on
                // the culture's decimal separator. Text that cannot be parsed throws instead of
                // falling back to the default.
                return float.Parse(this[key]);
            }
            return defaultValue;
        }

        public double GetDouble(string key, double defaultValue = 0)
        {
            if (ContainsKey(key))
            {
                // Same as GetFloat: current culture, and a present but unparsable value throws.
                return double.Parse(this[key]);
            }
            return defaultValue;
        }

        public int GetInt(string key, int defaultValue = 0)
        {
            if (ContainsKey(key))
            {
                return int.Parse(this[key]);
            }
            return defaultValue;
        }

        public bool GetBool(string key, bool defaultValue = false)
        {
            if (ContainsKey(key))
            {
                // bool.Parse accepts "True"/"False" in any letter case, with surrounding
                // whitespace. Values such as "1" or "yes" throw.
                return bool.Parse(this[key]);
            }
            return defaultValue;
        }

        public T GetEnum<T>(string key, T defaultValue) where T : struct, IConvertible
        {
            if (ContainsKey(key))
            {
                // Names are matched case-insensitively, so "north" matches North. Enum.Parse also
                // accepts numeric strings, and throws for unknown names.
                return (T)Enum.Parse(typeof(T), this[key], true);
            }
            return defaultValue;
        }
    }

    public class DataTable
    {
        protected List<DataRow> rows;
        /// <summary>
        /// Set only by the catch blocks and never cleared on success, so it can hold an old message
        /// after a later call succeeds.
        /// </summary>
        protected string lastErrorMessage;

        /// <summary>
        /// Default constructor creates empty data table.
        /// </summary>
        public DataTable()
        {
            lastErrorMessage = string.Empty;
            rows = new List<DataRow>();
        }

        public string LastErrorMessage
        {
            get
            {
                return lastErrorMessage;
            }
        }

        /// <summary>
        /// Gets count of rows.
        /// </summary>
        public virtual int RowCount
        {
            get
            {
                if (rows != null)
                    return rows.Count;
                return 0;
            }
        }

        /// <summary>
        /// Gets row from data set.
        /// </summary>
        public virtual DataRow GetRow(int index)
        {
            // An out-of-range index returns null rather than throwing, and the indexer below
            // shares this behaviour.
            if (rows != null && index >= 0 && index < rows.Count)
                return rows[index];
            return null;
        }

        /// <summary>
        /// Gets row from data set.
        /// </summary>
        public virtual DataRow this[int index]
        {
            get
            {
                return GetRow(index);
            }
        }

        /// <summary>
        /// Searches for row with attributes passed as arguments and returns row.
        /// </summary>
        public virtual List<DataRow> GetRowsWhere(params string[] data)
        {
            List<DataRow> foundRows = new List<DataRow>();

            if (rows == null)
                return foundRows;

            for (int i = 0; i < rows.Count; i++)
            {
                DataRow row = rows[i];
                bool isOk = true;
                // Arguments alternate key, value. For example,
                // GetRowsWhere("Type","A","Level","2") keeps only rows where Type is "A" and Level
                // is "2". With no arguments every row matches. With an odd count, the last key is
                // compared against an empty string.
                for (int j = 0; j < data.Length; j += 2)
                {
                    string key = string.Empty;
                    string val = string.Empty;
                    if (j < data.Length)
                        key = data[j];
                    if (j + 1 < data.Length)
                        val = data[j + 1];                    
                    // A missing key rejects the row even when the wanted value is empty. The !=
                    // operator compares string contents ordinally.
                    if (!row.ContainsKey(key) || row[key] != val)
                    {
                        isOk = false;
                        break;
                    }
                }
                if (isOk)
                {
                    foundRows.Add(row);
                }
            }
            return foundRows;
        }

        /// <summary>
        /// Searches for row with attributes passed as arguments and removes row.
        /// </summary>
        public virtual int RemoveRowsWhere(params string[] data)
        {
            if (rows == null)
                return 0;

            // Matches are collected before anything is removed, so the row list is not modified
            // while GetRowsWhere iterates it. Removal is by reference, one occurrence per match.
            List<DataRow> toRemove = GetRowsWhere(data);
            for (int i = 0; i < toRemove.Count; i++)
            {
                rows.Remove(toRemove[i]);
            }
            return toRemove.Count;
        }

        /// <summary>
        /// Removes row from data table.
        /// </summary>
        public virtual void RemoveRow(DataRow row)
        {
            if (rows != null)
                rows.Remove(row);
        }

        /// <summary>
        /// Adds row to the end of data table.
        /// </summary>
        public virtual void AddRow(DataRow row)
        {
            if (rows == null)
                rows = new List<DataRow>();
            rows.Add(row);
        }

        /// <summary>
        /// Serializes this data table to an xml format (as string).
        /// </summary>
        public virtual string Serialize()
        {
            // Create XmlBuilder for better performance when serializing large amount of data
            XmlBuilder builder = new XmlBuilder("DataTable", 4);

            if (rows != null)
            {
                for (int i = 0; i < rows.Count; i++)
                {
                    // Each row supplies its own key order, and the Key/Value tags are written in
                    // that order.
                    List<string> keys = rows[i].Keys;

                    builder.OpenTag("DataRow");

                    for (int j = 0; j < keys.Count; j++)
                    {
                        // Each entry becomes a Key element followed by a Value element.
                        // Deserialize depends on this alternation because it reads children by
                        // position, not by tag name.
                        builder.Tag("Key", keys[j]);
                        builder.Tag("Value", rows[i][keys[j]]);
                    }

                    builder.CloseTag();
                }
            }

            return builder.ToString();
        }

        /// <summary>
        /// Deserializes data table from the string.
        /// </summary>
        public virtual bool Deserialize(string serialized)
        {
            // Reset the row list
            rows = new List<DataRow>();
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                // With a null resolver, external DTDs and entities referenced by the input are not
                // fetched.
                xmlDoc.XmlResolver = null;
                xmlDoc.LoadXml(serialized);

                XmlNodeList rowNodes = xmlDoc.SelectNodes("./DataTable/DataRow");
                for (int i = 0; i < rowNodes.Count; i++)
                {
                    DataRow dataRow = new DictionaryDataRow();
                    XmlNodeList valueNodes = rowNodes[i].SelectNodes("./*");
                    // Child j is the key and child j+1 the value. An odd number of children makes
                    // valueNodes[j + 1] fail. That exception lands in the catch, which discards
                    // every row, including those already read.
                    for (int j = 0; j < valueNodes.Count; j += 2)
                    {
                        string key = valueNodes[j].InnerText;
                        string value = valueNodes[j + 1].InnerText;
                        // A repeated key within one row overwrites the earlier value.
                        dataRow[key] = value;
                    }
                    AddRow(dataRow);
                }
            }
            catch (Exception ex)
            {
                UnityEngine.Debug.Log(ex.Message);
                lastErrorMessage = ex.Message;
                // Rows added before the failure are dropped, so a failed call always leaves the
                // table empty.
                rows = new List<DataRow>();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Serializes this data table to a xml format to a file.
        /// </summary>
        public virtual bool SerializeToFile(string path)
        {
            string serializedContent = Serialize();
            System.IO.StreamWriter outputFile = null;
            try
            {
                // FileMode.Create overwrites an existing file. The XML is built before the file is
                // opened, so a serialization exception is not caught here.
                outputFile = new System.IO.StreamWriter(System.IO.File.Open(path, System.IO.FileMode.Create), System.Text.Encoding.UTF8);
                outputFile.Write(serializedContent);
            }
            catch (Exception ex)
            {
                UnityEngine.Debug.Log(ex.Message);
                lastErrorMessage = ex.Message;
                return false;
            }
            finally
            {
                // Closing in finally releases the handle on both paths and flushes the buffered
                // text on success.
                if (outputFile != null)
                {
                    outputFile.Close();
                }
            }
            return true;
        }

        /// <summary>
        /// Deserializes this data table from a xml format from a file.
        /// </summary>
        public virtual bool DeserializeFromFile(string path)
        {
            // Reset the row list
            rows = new List<DataRow>();
            System.IO.StreamReader inputFile = null;
            string serializedContent = string.Empty;
            try
            {
                // The rows were already cleared above, so a file that cannot be read also leaves
                // the table empty.
                inputFile = new System.IO.StreamReader(System.IO.File.OpenRead(path), System.Text.Encoding.UTF8);
                serializedContent = inputFile.ReadToEnd();
            }
            catch (Exception ex)
            {
                UnityEngine.Debug.Log(ex.Message);
                lastErrorMessage = ex.Message;                
                return false;
            }
            finally
            {
                if (inputFile != null)
                {
                    inputFile.Close();
                }
            }
            // Parse errors are reported through Deserialize's own return value and
            // LastErrorMessage.
            return Deserialize(serializedContent);
        }
    }
}
