// Stand-in for ZenFulcrum Embedded Browser (Chromium in a Unity texture): records the URL, "loads" the page and runs registered JS functions on request; nothing renders.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

namespace ZenFulcrum.EmbeddedBrowser
{
	public class Browser : MonoBehaviour
	{
		public delegate void JSCallback(JSONNode args);

		const string LocalScheme = "localGame://";

		string url;
		bool loadPending;
		[NonSerialized] Dictionary<string, JSCallback> functions;
		[NonSerialized] List<string> evaluatedScripts;

		/// <summary>Raised on the frame after Url is set, once the page has "loaded"; the argument holds status and url.</summary>
		[field: NonSerialized]
		public event Action<JSONNode> onLoad;

		/// <summary>The page to show; setting it loads the page on the next frame.</summary>
		public string Url
		{
			get { return url; }
			set
			{
				url = value;
				loadPending = true;
			}
		}

		/// <summary>Text of the last loaded localGame:// page (null for other URLs).</summary>
		public string PageSource { get; private set; }

		/// <summary>Every script given to EvalJS, in order.</summary>
		public IList<string> EvaluatedScripts
		{
			get
			{
				if (evaluatedScripts == null)
					evaluatedScripts = new List<string>();
				return evaluatedScripts;
			}
		}

		public void RegisterFunction(string name, JSCallback callback)
		{
			if (functions == null)
				functions = new Dictionary<string, JSCallback>();
			functions[name] = callback;
		}

		/// <summary>Records the script; nothing runs it.</summary>
		public void EvalJS(string script, string scriptURL = "scripted command")
		{
			EvaluatedScripts.Add(script);
			Debug.Log("Browser: EvalJS " + scriptURL + " (" + (script == null ? 0 : script.Length) + " chars)");
		}

		/// <summary>What the page's JavaScript does when it calls a registered function: name(args...). False when nothing is registered under the name.</summary>
		public bool CallFunction(string name, params JSONNode[] args)
		{
			JSCallback callback;
			if (functions == null || !functions.TryGetValue(name, out callback))
			{
				Debug.Log("Browser: no function registered as " + name);
				return false;
			}
			callback(new JSONNode(new List<JSONNode>(args ?? new JSONNode[0])));
			return true;
		}

		void Update()
		{
			if (!loadPending)
				return;
			loadPending = false;
			Load(url);
		}

		void Load(string pageUrl)
		{
			Debug.Log("Browser: load " + pageUrl);
			PageSource = null;
			if (pageUrl == null)
				return;
			if (pageUrl.StartsWith(LocalScheme, StringComparison.OrdinalIgnoreCase))
			{
				string relative = pageUrl.Substring(LocalScheme.Length);
				int cut = relative.IndexOfAny(new[] { '?', '#' });
				if (cut >= 0)
					relative = relative.Substring(0, cut);
				string path = Path.Combine(AppContext.BaseDirectory, "BrowserAssets", Uri.UnescapeDataString(relative));
				if (!File.Exists(path))
				{
					Debug.LogError("Browser: page not found: " + path);
					return;
				}
				PageSource = File.ReadAllText(path);
			}
			Dictionary<string, JSONNode> data = new Dictionary<string, JSONNode>();
			data["status"] = 200;
			data["url"] = pageUrl;
			Action<JSONNode> handler = onLoad;
			if (handler != null)
				handler(new JSONNode(data));
		}
	}

	/// <summary>A JSON value: null, string, number, bool, array or object.</summary>
	public class JSONNode
	{
		readonly object value;

		public JSONNode()
		{
		}

		internal JSONNode(object value)
		{
			this.value = value;
		}

		/// <summary>Array element, or a null node when absent.</summary>
		public JSONNode this[int index]
		{
			get
			{
				List<JSONNode> list = value as List<JSONNode>;
				if (list == null || index < 0 || index >= list.Count || list[index] == null)
					return new JSONNode();
				return list[index];
			}
		}

		public static implicit operator JSONNode(string text)
		{
			return new JSONNode(text);
		}

		public static implicit operator JSONNode(double number)
		{
			return new JSONNode(number);
		}

		/// <summary>The text of a string, number or bool; null for null, arrays and objects.</summary>
		public static implicit operator string(JSONNode node)
		{
			if (node == null)
				return null;
			if (node.value is double)
				return ((double)node.value).ToString("R", CultureInfo.InvariantCulture);
			if (node.value is bool)
				return (bool)node.value ? "true" : "false";
			return node.value as string;
		}

		public override string ToString()
		{
			return (string)this ?? (value == null ? "null" : value.ToString());
		}
	}
}
