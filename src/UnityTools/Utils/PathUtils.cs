using System.IO;
using UnityEngine;

namespace UnityTools.Utils
{
	/// <summary>
	/// Path helpers.
	/// </summary>
	public static class PathUtils
	{
		/// <summary>
		/// Path of a file in the application's persistent data folder.
		/// </summary>
		public static string GetPersistentFilePath(string fileName)
		{
			return Path.Combine(Application.persistentDataPath, fileName);
		}
	}
}
