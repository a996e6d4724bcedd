using System.Collections.Generic;

namespace UnityTools.IO
{
	/// <summary>
	/// Interpretace podkladu CSV ve formě jednotlivých řádků.
	/// </summary>
	public class CsvRow : List<string>
    {
        public string LineText
        {
            get;
            set;
        }
    }
}
