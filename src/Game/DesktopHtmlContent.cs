using UnityEngine;
using UnityEngine.UI;
using ZenFulcrum.EmbeddedBrowser;
using UnityTools.Easing;

namespace Game
{
    public class DesktopHtmlContent : ContentBase
    {
        // Browser UI object
        public Browser browser;

        // RawImage objekt odpovedny za zobrazeni obsahu z browseru
        public RawImage rawImage;

        // Tocici se loader
        public GameObject loader;

        // Celkova URL ktera se ma zobrazit
        private string url;

        // Easing objekt pro postupne zobrazeni obsahu
        private FloatEasing easing;

        public override void Init(object config = null)
        {
            url = config as string;

            if (string.IsNullOrEmpty(url))
            {
                return;
            }

            rawImage.color = new Color32(0xFF, 0xFF, 0xFF, 0x00);
            if (url.StartsWith("http://") || url.StartsWith("https://"))
            {
                browser.Url = url;
            }
            else
            {
                browser.Url = "localGame://" + url;
            }

            // Registrace JS metod
            browser.RegisterFunction("dataPrivacyClicked", DataPrivacyClicked);
            browser.RegisterFunction("openUrl", OpenUrl);

            // Kdyz se vse nacte, zavolam javascript, ktery prekonvertuje origin odkazy na odkazy spravne otevirajici v nove karte
            browser.onLoad += BrowserLoadHandler;

            // Zobrazeni obsahu se zpozdenim
            Invoke("ShowHtml", 1.5f);
        }

        #region Registered JS functions

        public void DataPrivacyClicked(JSONNode args)
        {
            DataPrivacyBehaviour dataPrivacyObject = GameObject.FindObjectOfType<DataPrivacyBehaviour>();
            if (dataPrivacyObject != null)
            {
                dataPrivacyObject.OpenDataURL();
            }
        }

        public void OpenUrl(JSONNode args)
        {
            string url = (string)args[0];
            Application.OpenURL(url);
        }
        #endregion

        public override void Release()
        {
            browser.onLoad -= BrowserLoadHandler;
            CancelInvoke();
        }

        public override void Resized(float width, float height)
        {
            // Browser UI nema sablonu pro resize (asi se to da udelat, ale nebudu se s tim babrat)
        }

        private void ShowHtml()
        {
            if (App.Instance.Preloader.CustomHideFlag)
            {
                App.Instance.Preloader.Hide(0.3f);
            }

            easing = new FloatEasing(0f, 1f, 0.3f, EasingType.Linear);
            loader.SetActive(false);
        }

        private void Update()
        {
            // Prubeh zobrazeni okna
            if (easing != null)
            {
                if (easing.Update())
                {
                    rawImage.color = new Color(1f, 1f, 1f, easing.Value);
                }
                else
                {
                    easing = null;
                }
            }
        }

        #region Browser UI

        /// <summary>
        /// Zavolani JS, ktery prekonvertuje origin odkazy na odkazy spravne otevirajici v nove karte
        /// </summary>
        /// <param name="jsonNode"></param>
        private void BrowserLoadHandler(JSONNode jsonNode)
        {
            string js = UnityTools.Core.Config.GetString("WebView.JavaScript.Links");
            browser.EvalJS(js, "scripted command");
        }

        #endregion
    }
}
