/*
 * Uses XmlBuilder to open element A and add element Foo, both with name and surname attributes,
 * then closes all open tags and logs the result.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityTools;
using UnityTools.Xml;


namespace UnityTools.Demo
{
    public class DemoXmlBuilder : MonoBehaviour
    {
        void Start()
        {
            XmlBuilder xmlBuilder = new XmlBuilder("Test", 4);

            Dictionary<string, string> attrs = new Dictionary<string, string>();
            attrs["name"] = "Martin";
            attrs["surname"] = "Kolar";
            // The same attribute dictionary is reused for both elements.
            xmlBuilder.OpenTag("A", attrs);
            xmlBuilder.Tag("Foo", "Value", attrs, true);
            xmlBuilder.CloseAllTags();

            Debug.Log(xmlBuilder.ToString());
        }
    }
}
