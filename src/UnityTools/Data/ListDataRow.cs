/*
 * Holds one row's values in a list and finds each value through a dictionary that maps a column
 * key to its position in that list. The constructor copies any given values and pads the list with
 * empty strings up to the number of mapped keys. Reading an unknown or out-of-range key returns an
 * empty string, and writing one is silently ignored. The mapping is kept by reference, not copied,
 * so rows built with the same dictionary share it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityTools.Data
{
    /// <summary>
    /// Jeden řádek dat uložený jako pole, které je dimenzováno podle mapy klíč/pozice (viz. keyToIndexMapping).
    /// </summary>
    public class ListDataRow : DataRow
    {
        /// <summary>
        /// Internal storage for column values.
        /// </summary>
        protected List<string> list;

        /// <summary>
        /// Maps each column key to its slot in list; it is stored by reference, so changes the
        /// owner makes to the dictionary show up in this row.
        /// </summary>
        protected Dictionary<string, int> keyToIndexMapping;

        /// <summary>
        /// Constructor mandating that the key mapping is already set.
        /// </summary>
        /// <param name="keyToIndexMapping">Preinitialized mapping between column index and key string.</param>
        /// <param name="values">Inirtialization values.</param>
        public ListDataRow(Dictionary<string, int> keyToIndexMapping, List<string> values = null)
        {
            // Stored without copying; a null mapping throws at the padding loop below, because
            // that loop reads Count.
            this.keyToIndexMapping = keyToIndexMapping;
            if (values != null)
            {
                // Copies the values into a new list, so later changes to the caller's list do not
                // affect the row.
                list = new List<string>(values.ToArray());
            }
            else
            {
                list = new List<string>();
            }

            // Pads only upward: 3 mapped keys and 1 value gives two added empty strings and Count
            // 3, while 5 values and 3 keys leaves all 5 in place.
            for (int i = keyToIndexMapping.Count, n = list.Count; n < i; n++)
            {
                list.Add(string.Empty);
            }
        }

        public override string this[string key]
        {
            get
            {
                // A null mapping or list, or an unknown key, gives an empty string instead of an
                // exception.
                if ((keyToIndexMapping != null) && (list != null) && (keyToIndexMapping.ContainsKey(key)))
                {
                    int index = keyToIndexMapping[key];
                    // Guards against mapped positions outside the list, such as a negative index
                    // or one past the padded length.
                    if (( index >=0 ) && (index < list.Count))
                    {
                        return list[index];
                    }
                    else
                    {
                        return string.Empty;
                    }
                }
                else
                {
                    return string.Empty;
                }
            }

            set
            {
                // Uses the same checks as the getter; writes to unmapped keys or out-of-range
                // positions are dropped, so the row never grows here.
                if ((keyToIndexMapping != null) && (list != null) && (keyToIndexMapping.ContainsKey(key)))
                {
                    int index = keyToIndexMapping[key];
                    if ((index >= 0) && (index < list.Count))
                    {
                        list[index] = value;
                    }
                }
            }
        }

        /// <summary>
        /// True only when the key is mapped and its position lies inside the list, matching exactly
        /// the keys the indexer can read or write.
        /// </summary>
        public override bool ContainsKey(string key)
        {
            if ((keyToIndexMapping != null) && (list != null) && (keyToIndexMapping.ContainsKey(key)))
            {
                int index = keyToIndexMapping[key];
                if ((index >= 0) && (index < list.Count))
                {
                    return true;
                }
            }
            return false;
        }

        public override int Count
        {
            get
            {
                return (list != null) ? list.Count : 0;
            }
        }

        /// <summary>
        /// Builds a new list in dictionary enumeration order; unlike Count, it does not check for a
        /// null mapping.
        /// </summary>
        public override List<string> Keys
        {
            get
            {
                return new List<string>(keyToIndexMapping.Keys);
            }
        }
    }
}
