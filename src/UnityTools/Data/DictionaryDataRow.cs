using System.Collections.Generic;
using UnityEngine;

namespace UnityTools.Data
{
    public class DictionaryDataRow : DataRow
    {
        protected Dictionary<string, string> dictionary;

        /// <summary>
        /// Constructor for DictionaryDataRow that creates an empty data row.
        /// </summary>
        public DictionaryDataRow()
        {
            dictionary = new Dictionary<string, string>();
        }

        /// <summary>
        /// Constructor for DictionaryDataRow that creates a data row with key-value pairs.
        /// </summary>
        public DictionaryDataRow(params string[] data)
        {
            for (int i = 0; i < data.Length; i += 2)
            {
                string key = string.Empty;
                string val = string.Empty;
                if (i < data.Length)
                    key = data[i];
                if (i + 1 < data.Length)
                    val = data[i + 1];
                this[key] = val;
            }
        }

        /// <summary>
        /// Constructor for DictionaryDataRow that creates a data row with keys and values from lists.
        /// </summary>
        public DictionaryDataRow(List<string> keys, List<string> values)
        {
            if (keys == null || values == null)
                return;
            for (int i = 0; i < keys.Count; i++)
            {
                if (i < values.Count)
                {
                    this[keys[i]] = values[i];
                }
                else
                {
                    this[keys[i]] = string.Empty;
                }
            }
        }

        /// <summary>
        /// Constructor for DictionaryDataRow that creates a data row with keys and values from arrays.
        /// </summary>
        public DictionaryDataRow(string[] keys, string[] values)
        {
            if (keys == null || values == null)
                return;
            for (int i = 0; i < keys.Length; i++)
            {
                if (i < values.Length)
                {
                    this[keys[i]] = values[i];
                }
            }
        }

        /// <summary>
        /// Gets or sets a value associated with the specified key.
        /// </summary>
        public override string this[string key]
        {
            get
            {
                if (dictionary != null && dictionary.ContainsKey(key))
                {
                    return dictionary[key];
                }
                return string.Empty;
            }
            set
            {
                if (dictionary == null)
                    dictionary = new Dictionary<string, string>();
                dictionary[key] = value;
            }
        }

        /// <summary>
        /// Checks if the dictionary contains the specified key.
        /// </summary>
        public override bool ContainsKey(string key)
        {
            if (dictionary != null)
            {
                return dictionary.ContainsKey(key);
            }
            return false;
        }

        /// <summary>
        /// Gets the number of key-value pairs in the dictionary.
        /// </summary>
        public override int Count
        {
            get
            {
                if (dictionary != null)
                {
                    return dictionary.Count;
                }
                return 0;
            }
        }

        /// <summary>
        /// Gets a list of all keys in the dictionary.
        /// </summary>
        public override List<string> Keys
        {
            get
            {
                if (dictionary == null)
                    return new List<string>();
                return new List<string>(dictionary.Keys);
            }
        }
    }
}
