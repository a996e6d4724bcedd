/*
 * Builds a two-row DataTable from DictionaryDataRow instances, saves it to a file under the
 * persistent data path, and reads it back into a new table. It then logs the FirstName of the
 * first row whose LastName is Horak. If either the save or the load fails, it logs
 * LastErrorMessage.
 */
using UnityEngine;
using UnityTools.Utils;
using UnityTools.Data;


namespace UnityTools.Demo
{
	/// <summary>
	/// Demo pro vytvoření tabulovaných dat, jejich import a export (pevný počet záznamů) s přístupem ke každému záznamu přes dictionary.
	/// </summary>
    public class DemoDataTable : MonoBehaviour
    {
        void Start()
        {
            DataTable table = new DataTable();

            // Each array alternates key and value, giving three pairs per row.
            table.AddRow(new DictionaryDataRow(new string[] { "FirstName", "Martin <2>", "LastName", "Kolar", "Age", "32" }));
            table.AddRow(new DictionaryDataRow(new string[] { "FirstName", "Petr", "LastName", "Horak", "Age", "32" }));

            string path = PathUtils.GetPersistentFilePath("DataTable.xml");

            Debug.Log(path);

            if (!table.SerializeToFile(path))
            {
                Debug.Log("Chyba: " + table.LastErrorMessage);
            }

            DataTable table2 = new DataTable();
            if (!table2.DeserializeFromFile(path))
            {
                Debug.Log("Chyba: " + table2.LastErrorMessage);
            }
            else
            {
                // Reads from table2, so the logged value comes from the file rather than from the
                // table built in memory.
                Debug.Log(table2.GetRowsWhere(new string[] { "LastName", "Horak" })[0]["FirstName"]);
            }
        }
    }
}
