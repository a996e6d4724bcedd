using System.Collections.Generic;
using System.Text;

namespace UnityTools.Xml
{
	/// <summary>
	/// Fast builder of an indented XML document, one element per line.
	/// The root element is opened by the constructor; ToString() closes every element that is still open.
	/// Text and attribute values are escaped.
	/// </summary>
	public class XmlBuilder
	{
		private StringBuilder builder;
		private Stack<string> openTags;
		private int indentSpaces;

		public XmlBuilder(string rootElement, int indentSpaces)
		{
			builder = new StringBuilder();
			openTags = new Stack<string>();
			this.indentSpaces = indentSpaces;

			OpenTag(rootElement);
		}

		/// <summary>
		/// Opens an element; the following elements are its children until CloseTag().
		/// </summary>
		public void OpenTag(string name, Dictionary<string, string> attributes = null)
		{
			AppendStartTag(name, attributes);
			builder.Append('\n');

			openTags.Push(name);
		}

		/// <summary>
		/// Writes a whole element with a text value; with cdata the value is written as a CDATA section.
		/// </summary>
		public void Tag(string name, string value, Dictionary<string, string> attributes = null, bool cdata = false)
		{
			AppendStartTag(name, attributes);

			if (cdata)
			{
				builder.Append("<![CDATA[").Append((value ?? string.Empty).Replace("]]>", "]]]]><![CDATA[>")).Append("]]>");
			}
			else
			{
				builder.Append(Escape(value, false));
			}

			builder.Append("</").Append(name).Append(">\n");
		}

		/// <summary>
		/// Closes the most recently opened element.
		/// </summary>
		public void CloseTag()
		{
			if (openTags.Count > 0)
			{
				string name = openTags.Pop();
				AppendEndTag(builder, name, openTags.Count);
			}
		}

		/// <summary>
		/// Closes all open elements, the root included.
		/// </summary>
		public void CloseAllTags()
		{
			while (openTags.Count > 0)
			{
				CloseTag();
			}
		}

		/// <summary>
		/// The XML document, with the elements that are still open closed.
		/// </summary>
		public override string ToString()
		{
			StringBuilder result = new StringBuilder(builder.ToString());

			int level = openTags.Count;
			foreach (string name in openTags)
			{
				level--;
				AppendEndTag(result, name, level);
			}

			return result.ToString();
		}

		private void AppendStartTag(string name, Dictionary<string, string> attributes)
		{
			builder.Append(' ', openTags.Count * indentSpaces);
			builder.Append('<').Append(name);

			if (attributes != null)
			{
				foreach (KeyValuePair<string, string> attribute in attributes)
				{
					builder.Append(' ').Append(attribute.Key).Append("=\"").Append(Escape(attribute.Value, true)).Append('"');
				}
			}

			builder.Append('>');
		}

		private void AppendEndTag(StringBuilder target, string name, int level)
		{
			target.Append(' ', level * indentSpaces);
			target.Append("</").Append(name).Append(">\n");
		}

		private static string Escape(string value, bool attribute)
		{
			if (string.IsNullOrEmpty(value))
			{
				return string.Empty;
			}

			StringBuilder escaped = new StringBuilder(value.Length);
			for (int i = 0; i < value.Length; i++)
			{
				char c = value[i];
				switch (c)
				{
					case '&': escaped.Append("&amp;"); break;
					case '<': escaped.Append("&lt;"); break;
					case '>': escaped.Append("&gt;"); break;
					case '"': escaped.Append("&quot;"); break;
					case '\'': escaped.Append("&apos;"); break;
					// Parsers normalize line breaks (and whitespace in attributes), keep them as character references
					case '\r': escaped.Append("&#13;"); break;
					case '\n': escaped.Append(attribute ? "&#10;" : "\n"); break;
					case '\t': escaped.Append(attribute ? "&#9;" : "\t"); break;
					default: escaped.Append(c); break;
				}
			}

			return escaped.ToString();
		}
	}
}
