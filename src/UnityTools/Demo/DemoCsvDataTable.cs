/*
 * Loads a CSV text asset from Resources into a CsvDataTable, then logs its row and column counts,
 * its column names and two cells. It then builds a second table in code with three rows and counts
 * the rows matching one key/value filter and then two. Finally it logs that table serialized back
 * to CSV text.
 */
using System;
using UnityEngine;
using UnityTools.Utils;
using UnityTools.Data;


namespace UnityTools.Demo
{
	/// <summary>
	/// Demo pro práci s CSV soubory jako s ekvivalentní tabulkou (DataTable) s více řádky.
	/// </summary>
    public class DemoCsvDataTable : MonoBehaviour
    {
        void Start()
        {
            // The as cast yields null if the asset is missing, and reading textAsset.text on the
            // next line then throws.
            TextAsset textAsset = Resources.Load("Data/data", typeof(TextAsset)) as TextAsset;

            CsvDataTable dataTable = new CsvDataTable(textAsset.text, true, ';', true);

            Debug.Log("Rows: " + dataTable.RowCount);
            Debug.Log("Columns: " + dataTable.ColumnCount);

            for (int column = 0; column < dataTable.ColumnCount; column++)
            {
                Debug.Log("Column #" + column + ": " + dataTable.ColumnIndexToKey(column));
            }

            /// get by index
            Debug.Log(dataTable.GetRow(0)["FirstName"]);

            /// get by array index
            Debug.Log(dataTable[2]["LastName"]);

            /// construct new csv table
            CsvDataTable csvDataTable = new CsvDataTable(new string[] { "FirstName", "LastName", "Age" });

            // Values are given in the column order passed to the constructor: FirstName, LastName,
            // Age.
            csvDataTable.AddRow(new string[] { "Martin", "Kolar", "32" });
            csvDataTable.AddRow(new string[] { "Jana", "Kolarova", "32" });
            csvDataTable.AddRow(new string[] { "Petr", "Horak", "31" });

            Debug.Log("Rows: " + csvDataTable.RowCount);
            Debug.Log("Columns: " + csvDataTable.ColumnCount);

            /// check 
            Debug.Log(csvDataTable.GetRowsWhere(new string[] { "Age", "32" }).Count);
            // The filter is a flat array of key, value pairs; this call passes two pairs, the
            // previous one a single pair.
            Debug.Log(csvDataTable.GetRowsWhere(new string[] { "Age", "32", "FirstName", "Martin" }).Count);

            /// serialize to csv
            string csvText = csvDataTable.SerializeCsv(true, ';', true);
            Debug.Log(csvText);
        }
    }
}
