using System;
using System.Collections.Generic;
using UnityEngine;
using UnityTools.Utils;


namespace UnityTools.Demo
{
	/// <summary>
	/// Demo pro práci s CSV soubory (analýzu jednotlivých buněk na více řádku a jejich separací).
	/// </summary>
    public class DemoCsvUtils : MonoBehaviour
    {
        void Start()
        {
            string quotedValue = "\"\"\"Martin\"\"\";\"Kolar\";Martin;100";
            List<string> values = CsvUtils.ParseCsvRow(quotedValue, ';', true);
            Debug.Log(quotedValue);
            Debug.Log("Number of items: " + values.Count);
            foreach (string val in values)
            {
                Debug.Log(val);
            }
        }
    }
}
