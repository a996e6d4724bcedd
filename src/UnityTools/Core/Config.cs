using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

namespace UnityTools.Core
{
    /// <summary>
    /// Static key-value store, loaded once from an XML TextAsset under Resources/Config on the
    /// first getter call. Nothing shown reloads it.
    /// </summary>
    public class Config
    {
        private static string configFile = "Config";
        private static Dictionary<string, string> dictionary = null;

        /// <summary>
        /// Gets a string value from the dictionary by key.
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
            return string.Empty;
        }

        /// <summary>
        /// Gets a float value from the dictionary by key.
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
        /// Gets an int value from the dictionary by key.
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
        /// Gets a bool value from the dictionary by key.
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

        /// <summary>
        /// Initializes the dictionary and loads the configuration from a resource.
        /// </summary>
        private static void InitDictionary()
        {
            //Create dictionary
            dictionary = new Dictionary<string, string>();

            //Open file
            TextAsset asset = Resources.Load("Config/" + configFile, typeof(TextAsset)) as TextAsset;
            // The dictionary already exists here, so a missing asset leaves it empty. Later
            // getters then return their defaults and never retry the load.
            if (asset == null)
            {
                Debug.LogError("Nelze nacist konfiguraci z: " + configFile);
                return;
            }

            //Parse xml
            ParseXML(asset.text);
        }

        /// <summary>
        /// Parses the XML content and populates the dictionary with key-value pairs.
        /// </summary>
        private static void ParseXML(string xmlText)
        {
            try
            {
                XmlDocument doc = new XmlDocument();
                // With no resolver, DTDs or external entities referenced in the text are not
                // fetched during parsing.
                doc.XmlResolver = null;
                doc.LoadXml(xmlText);

                // Each direct child of the root Config element becomes one entry: the element name
                // is the key and its inner text is the value.
                XmlNodeList nodes = doc.SelectNodes("./Config/*");
                for (int i = 0; i < nodes.Count; i++)
                {
                    // Add throws on a repeated element name. The catch then ends parsing, so only
                    // entries read before the duplicate are kept.
                    dictionary.Add(nodes[i].Name, nodes[i].InnerText);
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed, so callers only ever see defaults for the keys
                // that are missing.
                Debug.LogError("Chyba nacitani konfigurace: " + configFile + " (" + ex.Message + ")");
            }
        }
    }
}
