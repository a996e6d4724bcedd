using System.IO;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// Android APK expansion files (OBB): &lt;external storage&gt;/Android/obb/&lt;package&gt;/main.&lt;versionCode&gt;.&lt;package&gt;.obb
	/// </summary>
	public static class AndroidObbUtils
	{
		public static string GetMainObbFilename(string packageName, string versionCode)
		{
			return "main." + versionCode + "." + packageName + ".obb";
		}

		public static string GetMainObbFilepath(string packageName, string versionCode)
		{
			return ObbRootPath + "/" + packageName + "/" + GetMainObbFilename(packageName, versionCode);
		}

		public static bool MainObbFileExists(string packageName, string versionCode)
		{
			return File.Exists(GetMainObbFilepath(packageName, versionCode));
		}

		/// <summary>
		/// &lt;external storage&gt;/Android/obb. On Android Application.persistentDataPath is
		/// &lt;external storage&gt;/Android/data/&lt;package&gt;/files; elsewhere the persistent data folder stands for the external storage.
		/// </summary>
		private static string ObbRootPath
		{
			get
			{
				string storagePath = Application.persistentDataPath;

				int index = storagePath.IndexOf("/Android/data/");
				if (index >= 0)
				{
					storagePath = storagePath.Substring(0, index);
				}

				return storagePath + "/Android/obb";
			}
		}
	}
}
