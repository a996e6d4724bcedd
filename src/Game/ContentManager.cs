/*
 * Swaps a single piece of UI content in and out of this rect: each Init method destroys the
 * previous content, shows this object, picks a content prefab by name and clones it as a centred
 * child sized to fill this rect. The prefab name comes from an XML config's root element, from the
 * caller, or from the platform when showing an HTML page. ResizeCurrentContent is called before
 * the content's own Init, so content sees its final size before initialising. Later size changes
 * of this rect are forwarded to the content the same way.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Xml;

namespace Game
{
    public class ContentManager : UIBehaviour
    {
        /// <summary>
        /// Prefix joined to the caller's file name for Resources.Load, so configs must sit under a
        /// Resources folder and are named without extension.
        /// </summary>
        public static string ContentConfigPath = "Content/Configs/";
        /// <summary>
        /// Prefabs are looked up by GameObject name, so a content class string must equal a
        /// prefab's name exactly.
        /// </summary>
        public ContentPrefabs contentPrefabs;

        /// <summary>
        /// The one live content instance; every Init method releases it before replacing it.
        /// </summary>
        private ContentBase currentContent;
        private RectTransform rectTransform;

        /// <summary>
        /// Fetched once on first access and cached.
        /// </summary>
        public RectTransform RectTransform
        {
            get
            {
                if (rectTransform == null)
                {
                    rectTransform = GetComponent<RectTransform>();
                }
                return rectTransform;
            }
        }

        public void InitWithConfigFile(string configFile)
        {
            Release();
            Show();

            TextAsset configTextAsset = Resources.Load(ContentConfigPath + configFile, typeof(TextAsset)) as TextAsset;
            if (configTextAsset == null)
            {
                UnityEngine.Debug.LogError("Nelze nacist konfiguraci z: " + ContentConfigPath + configFile);
                return;
            }

            string contentClass = string.Empty;
            XmlDocument xDoc = null;
            try
            {
                xDoc = new XmlDocument();
                xDoc.LoadXml(configTextAsset.text);
                // A missing Content root makes contentNode null, and a missing Class attribute
                // makes the indexer return null; either throws inside the try and is only logged.
                XmlNode contentNode = xDoc.SelectSingleNode("./Content");
                contentClass = contentNode.Attributes["Class"].Value;
            }
            catch (System.Exception e)
            {
                UnityEngine.Debug.LogError("Chyba parsovani souboru: " + ContentManager.ContentConfigPath + configFile + " (" + e.Message + ")");
            }

            // Runs even after a parse error; InstantiateContent returns null when no prefab name
            // matches, and the method stops there.
            currentContent = InstantiateContent(contentClass);
            if (currentContent == null)
            {
                return;
            }
            ResizeCurrentContent();
            currentContent.Init(xDoc);
        }

        public void InitWithContentClass(string contentClass)
        {
            Release();
            Show();

            if (Application.platform == RuntimePlatform.WebGLPlayer)
            {
                App.StatsPage("content/" + contentClass);
            }

            currentContent = InstantiateContent(contentClass);
            if (currentContent == null)
            {
                return;
            }
            ResizeCurrentContent();
            currentContent.Init();
        }

        public void InitWithUrl(string url)
        {
            Release();
            Show();

            // On desktop builds the generic controls help page is swapped for the desktop version
            // before the page is reported or loaded.
            if (App.Desktop && url == "pages/Help/controls.html")
            {
                url = "pages/Help/controls_desktop.html";
            }

            if (url == "pages/About/about.html")
            {
                if (Application.platform == RuntimePlatform.WebGLPlayer)
                {
                    url = "pages/About/about_web.html";
                }
                else if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
                {
                    url = "pages/About/about_mobile.html";
                }
                else
                {
                    url = "pages/About/about_desktop.html";
                }
            }

            Debug.Log("Content Manager URL: " + url);

            if (Application.platform == RuntimePlatform.WebGLPlayer)
            {
                App.StatsPage(url);
            }

            // macOS and Windows editors and players use DesktopHtmlContent, WebGL uses
            // WebGLHtmlContent, and every other platform, such as iOS, Android or Linux, uses
            // HtmlContent.
            if (Application.platform == RuntimePlatform.OSXEditor
                || Application.platform == RuntimePlatform.OSXPlayer
                || Application.platform == RuntimePlatform.WindowsEditor
                || Application.platform == RuntimePlatform.WindowsPlayer)
            {
                currentContent = InstantiateContent("DesktopHtmlContent");
            }
            else if (Application.platform == RuntimePlatform.WebGLPlayer)
            {
                currentContent = InstantiateContent("WebGLHtmlContent");
            }
            else
            {
                currentContent = InstantiateContent("HtmlContent");
            }

            if (currentContent == null)
            {
                return;
            }
            ResizeCurrentContent();
            currentContent.Init(url);
        }

        public void Hide()
        {
            this.gameObject.SetActive(false);
        }

        public void Show()
        {
            this.gameObject.SetActive(true);
        }

        /// <summary>
        /// The content's own Release runs before its GameObject is destroyed, giving it a chance to
        /// free what it holds; Unity carries out the destruction at the end of the frame.
        /// </summary>
        public void Release()
        {
            if (currentContent != null)
            {
                currentContent.Release();
                GameObject.DestroyObject(currentContent.gameObject);
            }
        }

        public void ForceResizeContent()
        {
            if (currentContent != null)
            {
                ResizeCurrentContent();
            }
        }

        /// <summary>
        /// Unity UI calls this whenever this rect's size changes, which keeps the content matched
        /// to it.
        /// </summary>
        override protected void OnRectTransformDimensionsChange()
        {
            if (currentContent != null)
            {
                ResizeCurrentContent();
            }
        }

        /// <summary>
        /// Linear search, and the first prefab whose name matches wins.
        /// </summary>
        private ContentBase InstantiateContent(string contentClass)
        {
            ContentBase prefab = null;
            for (int i = 0; i < contentPrefabs.prefabs.Length; ++i)
            {
                if (contentPrefabs.prefabs[i].name == contentClass)
                {
                    prefab = contentPrefabs.prefabs[i];
                    break;
                }
            }
            if (prefab == null)
            {
                return null;
            }

            ContentBase instance = GameObject.Instantiate(prefab);
            instance.name = prefab.name;
            instance.gameObject.SetActive(true);
            // Passing false keeps the prefab's local layout values instead of preserving its world
            // position under the new parent.
            instance.transform.SetParent(this.RectTransform, false);

            // With both anchors at one point, sizeDelta is the absolute size, so
            // ResizeCurrentContent can set it directly. For example, an 800x600 parent yields a
            // centred 800x600 child.
            instance.RectTransform.anchorMin = new Vector2(0.5f, 0.5f);
            instance.RectTransform.anchorMax = new Vector2(0.5f, 0.5f);
            instance.RectTransform.pivot = new Vector2(0.5f, 0.5f);

            return instance;
        }
        /// <summary>
        /// Copies this rect's width and height into the content's sizeDelta, then passes the same
        /// numbers to Resized so the content can lay itself out.
        /// </summary>
        private void ResizeCurrentContent()
        {
            if (currentContent != null)
            {
                float w = this.RectTransform.rect.width;
                float h = this.RectTransform.rect.height;
                currentContent.RectTransform.sizeDelta = new Vector2(w, h);
                currentContent.Resized(w, h);
            }
        }
    }
}
