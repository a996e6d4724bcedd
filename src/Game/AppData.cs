/*
 * Reads a list of content mapping records from an XML text asset in Unity Resources and lets
 * callers look them up by id. The constructor runs LoadData, which runs LoadContentMappings, so
 * the list is filled before any lookup. Each ContentMapping element under the ContentMapping root
 * becomes one record. Id and ButtonType are read unconditionally, and the other attributes are
 * optional. A missing asset leaves the list empty. A parse error logs a message and keeps only the
 * records read before the failing element.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Xml;

namespace Game
{
    public class AppData
    {
        /// <summary>
        /// Resources path with no file extension; Resources.Load resolves it under a Resources
        /// folder.
        /// </summary>
        public static String ContentMappingConfigFile = "Content/ContentMapping";

        /// <summary>
        /// Loading happens here, so ContentMappings is non-null (possibly empty) as soon as
        /// construction returns.
        /// </summary>
        public AppData()
        {
            this.LoadData();
        }

        /// <summary>
        /// Has a public setter; if it is set to null, GetContentMappingsForId throws when it reads
        /// Count.
        /// </summary>
        public List<ContentMapping> ContentMappings { get; set; }

        /// <summary>
        /// Does a linear scan with exact string equality and returns a new list in file order.
        /// Several records may share an Id, so the result can hold more than one. It is empty when
        /// nothing matches.
        /// </summary>
        public List<ContentMapping> GetContentMappingsForId(string contentId)
        {
            List<ContentMapping> contentMappings = new List<ContentMapping>();
            for (int i = 0; i < this.ContentMappings.Count; i++)
            {
                if (ContentMappings[i].Id == contentId)
                {
                    contentMappings.Add(ContentMappings[i]);
                }
            }

            return contentMappings;
        }

        private void LoadData()
        {
            this.LoadContentMappings();
        }

        private void LoadContentMappings()
        {
            // Reset first so that a missing or broken config leaves an empty list rather than
            // stale or null data.
            this.ContentMappings = new List<ContentMapping>();
            TextAsset configSource = Resources.Load(ContentMappingConfigFile, typeof(TextAsset)) as TextAsset;
            if (configSource == null)
            {
                Debug.LogError("Nelze nacist konfiguraci z: " + ContentMappingConfigFile);
            }
            else
            {
                try
                {
                    XmlDocument xd = new XmlDocument();
                    xd.LoadXml(configSource.text);
                    // Relative XPath from the document node: root element ContentMapping with
                    // child ContentMapping elements. A differently shaped file yields zero nodes
                    // and an empty list, with no error logged.
                    XmlNodeList contenMappingNodes = xd.SelectNodes("./ContentMapping/ContentMapping");
                    for (int i = 0; i < contenMappingNodes.Count; i++)
                    {
                        ContentMapping contentMapping = new  ContentMapping();
                        // If Id or ButtonType is absent, the indexer returns null and .Value
                        // throws. The catch below then ends the whole loop, so this element and
                        // every later one are dropped.
                        contentMapping.Id = contenMappingNodes[i].Attributes["Id"].Value;
                        contentMapping.ButtonType = contenMappingNodes[i].Attributes["ButtonType"].Value;
                        // Absent optional attributes keep the constructor defaults: empty strings,
                        // and false for Childs.
                        if (contenMappingNodes[i].Attributes["ConfigFile"] != null)
                        {
                            contentMapping.ConfigFile = contenMappingNodes[i].Attributes["ConfigFile"].Value;
                        }
                        if (contenMappingNodes[i].Attributes["ContentClass"] != null)
                        {
                            contentMapping.ContentClass = contenMappingNodes[i].Attributes["ContentClass"].Value;
                        }
                        if (contenMappingNodes[i].Attributes["Url"] != null)
                        {
                            contentMapping.Url = contenMappingNodes[i].Attributes["Url"].Value;
                        }
                        if (contenMappingNodes[i].Attributes["Childs"] != null)
                        {
                            // bool.Parse accepts "true" or "false" in any letter case. Any other
                            // text throws FormatException and aborts the remaining elements in the
                            // same way as a missing required attribute.
                            contentMapping.Childs = bool.Parse(contenMappingNodes[i].Attributes["Childs"].Value);
                        }
                        if (contenMappingNodes[i].Attributes["Title"] != null)
                        {
                            contentMapping.Title = contenMappingNodes[i].Attributes["Title"].Value;
                        }
                        if (contenMappingNodes[i].Attributes["Icon"] != null)
                        {
                            contentMapping.Icon = contenMappingNodes[i].Attributes["Icon"].Value;
                        }
                        if (contenMappingNodes[i].Attributes["Color"] != null)
                        {
                            contentMapping.Color = contenMappingNodes[i].Attributes["Color"].Value;
                        }
                        this.ContentMappings.Add(contentMapping);
                    }
                }
                catch (Exception e)
                {
                    // Covers XML syntax errors as well as the missing-attribute and bool-parse
                    // failures above; earlier records stay in the list.
                    Debug.LogError("Chyba nacitani konfigurace: " + ContentMappingConfigFile + " (" + e.Message + ")");
                }
            }
        }
    }

    /// <summary>
    /// Plain data record for one mapping. Every parameter has a default, so the parameterless call
    /// used by the loader gives empty strings and false instead of nulls.
    /// </summary>
    public class ContentMapping
    {
        public ContentMapping(string id = "", string buttonType = "", string configFile = "", string contentClass = "", string url = "", bool childs = false, string title = "", string icon = "", string color = "")
        {
            this.Id = id;
            this.ButtonType = buttonType;
            this.ConfigFile = configFile;
            this.ContentClass = contentClass;
            this.Url = url;
            this.Childs = childs;
            this.Title = title;
            this.Icon = icon;
            this.Color = color;
        }

        public string Id { get; set; }

        public string ButtonType { get; set; }

        public string ConfigFile { get; set; }

        public string ContentClass { get; set; }

        public string Url { get; set; }

        public bool Childs { get; set; }

        public string Title { get; set; }

        public string Icon { get; set; }

        public string Color { get; set; }
    }
}
