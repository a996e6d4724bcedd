using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using System.Text.RegularExpressions;

namespace UnityTools.Core
{
    /// <summary>
    /// Static string table for the current locale, loaded from Resources/Locale/&lt;locale&gt;.
    /// HTML snippets are loaded per key on demand and cached until the locale changes.
    /// </summary>
    public class Locale
    {
        private static string currentLocale = string.Empty;
        private static Dictionary<string, string> dictionary = null;
        private static Dictionary<string, string> html;

        /// <summary>
        /// Gets or sets the current locale.
        /// </summary>
        public static string CurrentLocale
        {
            get
            {
                // This also covers the initial state, so the first read falls back to the
                // persisted setting. Settings yields "cs" when nothing is stored.
                if (string.IsNullOrEmpty(currentLocale))
                    currentLocale = Settings.Locale;
                return currentLocale;
            }
            set
            {
                // Assigning the same locale again does nothing: no reload and no change event.
                if (currentLocale != value)
                {
                    currentLocale = value;
                    // Strings are reloaded before the event is raised, so listeners already read
                    // the new locale.
                    InitDictionary();
                    GlobalEvents.OnLocaleChanged();
                }
            }
        }

        /// <summary>
        /// Gets the value associated with the specified key.
        /// </summary>
        public static string GetString(string key)
        {
            //First time call initialization
            if (dictionary == null)
                InitDictionary();
            //Return value if exists
            if (dictionary.ContainsKey(key))
                return dictionary[key];
            //Return default
            return "[" + key + "]";
        }

        /// <summary>
        /// Gets the value associated with the specified key.
        /// </summary>
        public static float GetFloat(string key)
        {
            //First time call initialization
            if (dictionary == null)
                InitDictionary();
            //Return value if exists
            if (dictionary.ContainsKey(key))
                return float.Parse(dictionary[key], System.Globalization.CultureInfo.InvariantCulture);
            //Return default
            return 0;
        }

        /// <summary>
        /// Gets the value associated with the specified key.
        /// </summary>
        public static int GetInt(string key)
        {
            //First time call initialization
            if (dictionary == null)
                InitDictionary();
            //Return value if exists
            if (dictionary.ContainsKey(key))
                return int.Parse(dictionary[key]);
            //Return default
            return 0;
        }

        /// <summary>
        /// Gets the value associated with the specified key.
        /// </summary>
        public static bool GetBool(string key)
        {
            //First time call initialization
            if (dictionary == null)
                InitDictionary();
            //Return value if exists
            if (dictionary.ContainsKey(key))
                return bool.Parse(dictionary[key]);
            //Return default
            return false;
        }

        // Gets the HTML content associated with the specified key.
        public static string GetHtml(string key)
        {
            //First time call initialization
            if (dictionary == null)
                InitDictionary();
            //Return value if exists
            if (html.ContainsKey(key))
                return html[key];
            //Load value
            html[key] = LoadAndParseHtml(key);
            // A missing HTML asset caches an empty string, so that key is not looked up again
            // until the locale changes.
            return html[key];
        }

        /// <summary>
        /// Initializes the dictionary and loads the current locale.
        /// </summary>
        private static void InitDictionary()
        {
            //Create dictionaries
            dictionary = new Dictionary<string, string>();
            // The HTML cache holds entries for one locale, so it is reset together with the
            // strings. GetHtml checks only dictionary, so both must be created here.
            html = new Dictionary<string, string>();

            //Prepare resource urls
            TextAsset asset = Resources.Load("Locale/" + CurrentLocale, typeof(TextAsset)) as TextAsset;

            // Both tables stay empty, so GetString returns "[key]" for every key until the locale
            // changes.
            if (asset == null)
            {
                Debug.LogError("Nelze nacist lokalizaci pro: " + CurrentLocale);
                return;
            }

            //Parse xml file
            ParseXML(asset.text);
        }

        /// <summary>
        /// Parses XML text and populates the dictionary.
        /// </summary>
        private static void ParseXML(string xmlText)
        {
            try
            {
                //Parsuju DOM
                XmlDocument doc = new XmlDocument();
                // With no resolver, DTDs or external entities referenced in the text are not
                // fetched.
                doc.XmlResolver = null;
                doc.LoadXml(xmlText);

                //Ziskam seznam vsech nodu
                XmlNodeList nodes = doc.SelectNodes("./Locale/*");
                for (int i = 0; i < nodes.Count; i++)
                {
                    // A repeated element name makes Add throw, and the rest of the file is
                    // skipped.
                    dictionary.Add(nodes[i].Name, nodes[i].InnerText);
                }
            }
            catch (System.Exception ex)
            {
                Debug.LogError("Chyba nacitani lokalizace: " + CurrentLocale + " (" + ex.Message + ")");
            }
        }

        /// <summary>
        /// Loads and parses HTML content from a resource.
        /// </summary>
        private static string LoadAndParseHtml(string key)
        {
            //Load asset
            TextAsset asset = Resources.Load("Locale/" + CurrentLocale + "/" + key, typeof(TextAsset)) as TextAsset;

            if (asset == null)
            {
                return string.Empty;
            }

            //Parse HTML
            string output = asset.text;
            //Afer replace
            output = Regex.Replace(output, @"\s+", " ");
            // This runs after whitespace is collapsed, so source line breaks are already spaces.
            // Only these four tag spellings become newlines.
            output = output.Replace("<br>", "\n");
            output = output.Replace("<br/>", "\n");
            output = output.Replace("<BR>", "\n");
            output = output.Replace("<BR/>", "\n");
            //Ript beginning and end
            Regex ripBeginning = new Regex(@"^ ", RegexOptions.Multiline);
            // Strips the one space left at the start of each line, e.g. "a<br> b" becomes "a\n b"
            // and then "a\nb".
            output = ripBeginning.Replace(output, string.Empty);
            output = output.Trim();
            //Free memory
            Resources.UnloadUnusedAssets();
            //Return html
            return output;
        }
    }
}
