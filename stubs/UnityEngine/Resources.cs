// Stand-in for UnityEngine.Resources and TextAsset (Unity engine): assets are the files in the Resources folder next to
// the program, found by their path without extension; text files load as TextAssets.
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		readonly byte[] data;

		internal TextAsset(string name, byte[] bytes)
		{
			this.name = name;
			data = bytes;
		}

		/// <summary>The contents decoded as UTF-8 (a byte-order mark is left out).</summary>
		public string text
		{
			get
			{
				using (StreamReader reader = new StreamReader(new MemoryStream(data), Encoding.UTF8, true))
					return reader.ReadToEnd();
			}
		}

		public override string ToString()
		{
			return text;
		}
	}

	public static class Resources
	{
		/// <summary>Stand-in only: the folder that holds the assets (Resources next to the program).</summary>
		public static string RootFolder
		{
			get { return Path.Combine(AppContext.BaseDirectory, "Resources"); }
		}

		/// <summary>Loads the asset at path (relative to the Resources folder, no extension); null when there is none of that type.</summary>
		public static Object Load(string path, Type systemTypeInstance)
		{
			if (string.IsNullOrEmpty(path) || !systemTypeInstance.IsAssignableFrom(typeof(TextAsset)))
				return null;
			string file = FindFile(path.Replace('\\', '/').Trim('/'));
			if (file == null)
				return null;
			return new TextAsset(Path.GetFileNameWithoutExtension(file), File.ReadAllBytes(file));
		}

		static string FindFile(string path)
		{
			int slash = path.LastIndexOf('/');
			string folder = Path.Combine(RootFolder, slash < 0 ? "" : path.Substring(0, slash));
			string name = path.Substring(slash + 1);
			if (!Directory.Exists(folder))
				return null;
			string found = null;
			foreach (string file in Directory.GetFiles(folder))
			{
				if (file.EndsWith(".meta", StringComparison.OrdinalIgnoreCase))
					continue;
				string fileName = Path.GetFileName(file);
				string stem = Path.GetFileNameWithoutExtension(file);
				if (fileName == name || stem == name)
					return file;
				if (found == null && (string.Equals(fileName, name, StringComparison.OrdinalIgnoreCase)
					|| string.Equals(stem, name, StringComparison.OrdinalIgnoreCase)))
					found = file;
			}
			return found;
		}

		/// <summary>Nothing is cached, so there is nothing to unload; the operation is done at once.</summary>
		public static AsyncOperation UnloadUnusedAssets()
		{
			return new AsyncOperation { isDone = true };
		}
	}
}
