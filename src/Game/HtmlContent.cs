using UnityEngine;
using UnityEngine.UI;
using System;
using System.IO;
using Object = UnityEngine.Object;

namespace Game
{
    /// <summary>
    /// Shows a page in a web view. In Android builds that use an OBB archive, the archive is
    /// unpacked first, and Update reopens the page once unpacking ends.
    /// </summary>
    public class HtmlContent : ContentBase
    {
        // Relativni cesta k HTML (zobrazuje se ve webview)
        public static string ContentConfigPath = "Content/";

        // Tocici se loader
        public GameObject loader;

        // Text ktery informuje o prubehu rozbalovani obsahu
        public Text infoText;

        // Background webview komponenty
        public Image backgound;

        // WebView objekt
        private WebView webView;

        // URL zobrazovane stranky
        private string url;

        // Flag ktery indikuje zda-li se ceka na dokonceni instalace
        private bool waitingForInstallation;

        // Indikuje zda-li ma mit obsah cerne pozadi
        private bool blackBackground;

        public override void Init(object config = null)
        {
            infoText.text = string.Empty;
            infoText.gameObject.SetActive(false);

            // Any config that is not a string becomes null. The method then returns with no web
            // view, so Release and Resized do nothing.
            url = config as string;

            if(string.IsNullOrEmpty(url))
            {
                return;
            }

            // Fotogalerie ma cerne pozadi
            if (url.Contains("fotogalerie.html"))
            {
                // This flag must be set before the web view is built, because it goes into the
                // MobileWebView constructor.
                blackBackground = true;
                backgound.color = Color.black;
                infoText.color = Color.white;
            }

            // Vytvorim browser
            webView = new MobileWebView(RectTransform, blackBackground);

            // Spustim za 0.5 - jinak nemusi spravne zobrazit (animace nezmenu, takze se to musi takhle chvili pockat)
            Invoke("OpenUrl", 0.5f);

            // With CustomHideFlag set, the loader and info text are hidden at once, but OpenUrl is
            // still scheduled.
            if(App.Instance.Preloader.CustomHideFlag)
            {
                loader.SetActive(false);
                infoText.gameObject.SetActive(false);
            }
        }

        public override void Release()
        {
            // Stops a pending OpenUrl or HideLoader. Without this, OpenUrl could call Open on a
            // web view that has already been disposed and set to null.
            CancelInvoke();

            if(webView != null)
            {
                webView.Close();
                webView.Dispose();
                webView = null;
            }
        }

        public override void Resized(float width, float height)
        {
            if (webView != null)
            {
                webView.Resize(-1f, -1f, -1f, -1f);
            }
        }

        /// <summary>
        /// On Android with OBB, this returns without opening when an install is running or was just
        /// started. Update calls it again when Installing turns false and there was no error.
        /// </summary>
        private void OpenUrl()
        {
            // Pokud se pouziva obb zkontroluji zda-li se nemusi nejprve nainstalovat
            if (UnityEngine.Application.platform == RuntimePlatform.Android && App.Instance.ObbInstaller.UsingObb)
            {
                // Pokud se jiz instaloval a ceka se na dokonceni
                if (App.Instance.ObbInstaller.Installing)
                {
                    // An install started elsewhere is already running, so this only waits for it
                    // rather than starting another.
                    infoText.gameObject.SetActive(true);
                    waitingForInstallation = true;
                    return;
                }

                // Pokud neni dosud cast archivu rozbalena a soubor jez se ma nacist neexistuje, budu rozbalovat
                if (!App.Instance.ObbInstaller.ObbContentInstalled || !HtmlFileExists(url))
                {
                    // Instaluji jen pokud existuje obb
                    if (App.Instance.ObbInstaller.MainObbFileExists)
                    {
                        // Zapocnu instalaci
                        App.Instance.ObbInstaller.Install();

                        // Zobrazim info zpravu
                        infoText.gameObject.SetActive(true);

                        // Budu cekat na dokonceni instalace
                        waitingForInstallation = true;
                        return;
                    }
                    else
                    {
                        // There is no main OBB file to unpack, so the install screen takes over to
                        // download it. The page is not opened here.
                        App.Instance.OpenInstallScreen(true);
                        return;
                    }
                }
            }
            
            // Otevru webview, hned se pokusi zobrazit HTML
            webView.Open(BuilWebViewdUrl(url));
            
            // Kdyby se nestacil behem 5 sekund loader skryju, at neblokuje klic
            Invoke("HideLoader", 5);
        }

        /// <summary>
        /// Skryje loader
        /// </summary>
        private void HideLoader()
        {
            loader.SetActive(false);
            infoText.gameObject.SetActive(false);
        }

        /// <summary>
        /// Polls the installer every frame. Progress is shown for any running install, including
        /// one this instance did not start.
        /// </summary>
        private void Update()
        {
            // Zobrazeni prubehu installace obsahu
            if (App.Instance.ObbInstaller.UsingObb && App.Instance.ObbInstaller.Installing)
            {
                infoText.gameObject.SetActive(true);
                infoText.text = "Příprava dat " + App.Instance.ObbInstaller.PercentProgress + " %";
            }

            // Pokud se ceka na ukonceni instalace
            if (waitingForInstallation)
            {
                if (!App.Instance.ObbInstaller.Installing)
                {
                    // The flag is cleared before OpenUrl runs, because OpenUrl may set it again if
                    // it starts another install.
                    waitingForInstallation = false;

                    // Pokud doslo k chybe
                    if (App.Instance.ObbInstaller.HasError)
                    {
                        // After an error the message stays visible and the page is never opened.
                        // Nothing retries.
                        infoText.gameObject.SetActive(true);
                        infoText.text = "Při rozbalování obsahu došlo k chybě.\n\nZkontrolujte prosím, zda-li máte dostatečné místo v úložišti vašeho tabletu.\n\n" + App.Instance.ObbInstaller.ErrorMessage;
                    }
                    else
                    {
                        infoText.text = string.Empty;
                        infoText.gameObject.SetActive(false);

                        // Otevru URL
                        OpenUrl();
                    }
                }
            }
        }

        /// <summary>
        /// Checks the disk only for relative paths on Android with OBB. In every other case it
        /// returns true. For example, "fotogalerie.html" is checked at ObbInstallPath +
        /// "assets/Content/fotogalerie.html", the same path that BuilWebViewdUrl opens.
        /// </summary>
        private bool HtmlFileExists(string relativeUrl)
        {
            // Alespon na androidu si overim ze je HTML soubor jiz rozbaleny
            if (UnityEngine.Application.platform == RuntimePlatform.Android && App.Instance.ObbInstaller.UsingObb && !relativeUrl.StartsWith("http://") && !relativeUrl.StartsWith("https://"))
            {
                string localUrl = App.Instance.ObbInstaller.ObbInstallPath + "assets/" + ContentConfigPath + relativeUrl;
                return File.Exists(localUrl);
            }
            return true;
        }

        #region Utils

        /// <summary>
        /// Absolute http(s) URLs are passed through unchanged. Relative paths are resolved per
        /// platform under ContentConfigPath. On phones, "?phone=1" is appended.
        /// </summary>
        private string BuilWebViewdUrl(string relativeUrl)
        {
            // Pokud je url prave URL
            if (relativeUrl.StartsWith("http://") || relativeUrl.StartsWith("https://"))
            {
                if (App.Phone)
                {
                    return relativeUrl + "?phone=1";
                }
                return relativeUrl;
            }

            // Pokud je url relativni cesta
            string url = string.Empty;
            if (UnityEngine.Application.platform == RuntimePlatform.IPhonePlayer)
            {
                // This returns directly, so relative pages on iOS never get the "?phone=1" suffix.
                return UniWebViewHelper.StreamingAssetURLForPath(ContentConfigPath + relativeUrl);
            }
            else if (UnityEngine.Application.platform == RuntimePlatform.Android)
            {
                // Pokud se pouziva obb soubor
                if (App.Instance.ObbInstaller.UsingObb)
                {
                    string localUrl = App.Instance.ObbInstaller.ObbInstallPath + "assets/" + ContentConfigPath + relativeUrl;
                    // The unpacked OBB file is turned into an escaped file URL.
                    url = VerifyLocalUrl(localUrl);
                }
                else
                {
                    // Without OBB, pages are read straight from the APK assets.
                    url = "file:///android_asset/" + ContentConfigPath + relativeUrl;
                }
            }
            else
            {
                // Other platforms get a plain file path with no URL scheme.
                url = UnityEngine.Application.streamingAssetsPath + "/" + ContentConfigPath + relativeUrl;
            }

            if(App.Phone)
            {
                url += "?phone=1";
            }

            return url;
        }

        private string VerifyLocalUrl(string url)
        {
            string prefix = "file://";
            if (UnityEngine.Application.platform == RuntimePlatform.WindowsEditor ||
                UnityEngine.Application.platform == RuntimePlatform.WindowsPlayer ||
                UnityEngine.Application.platform == RuntimePlatform.WP8Player)
            {
                prefix = "file:///";
            }

            // add 'file://' prefix ('file:///' in WP8)
            if (!url.StartsWith(prefix))
            {
                url = prefix + url;
            }

            // file:///C:/Somewhere//foo%20bar/index.html
            // file://(domain)/(path)
            var paths = url.Split('/');
            var verifiedUrl = string.Empty;
            for (int i = 0; i < paths.Length; i++)
            {
                if (verifiedUrl != string.Empty)
                {
                    verifiedUrl += "/";
                }
                // The scheme is kept as is, because escaping it would turn ':' into "%3A".
                if (i == 0 && paths[i] == "file:")
                {
                    verifiedUrl += "file:";
                    continue;
                }
                // A drive segment such as "C:" is not escaped, for the same reason.
                if (IsWindowsDriveLetter(paths[i]))
                {
                    verifiedUrl += paths[i];
                }
                else
                {
                    verifiedUrl += Uri.EscapeDataString(paths[i]);
                }
            }

            return verifiedUrl;
        }

        /// <summary>
        /// Is it a Windows path format? such as C:
        /// </summary>
        private bool IsWindowsDriveLetter(string segment)
        {
            // Outside the Windows editor and player, a segment like "c:" is treated as an ordinary
            // name and gets escaped.
            if (UnityEngine.Application.platform != RuntimePlatform.WindowsEditor && UnityEngine.Application.platform != RuntimePlatform.WindowsPlayer)
            {
                return false;
            }
            var upperCase = segment.ToUpper();
            // Comparison is case-insensitive, so "c:" matches too.
            return (upperCase == "A:" || upperCase == "B:" || upperCase == "C:" ||
                upperCase == "D:" || upperCase == "E:" || upperCase == "F:" ||
                upperCase == "G:" || upperCase == "H:" || upperCase == "I:" ||
                upperCase == "J:" || upperCase == "K:" || upperCase == "L:" ||
                upperCase == "M:" || upperCase == "N:" || upperCase == "O:" ||
                upperCase == "P:" || upperCase == "Q:" || upperCase == "R:" ||
                upperCase == "S:" || upperCase == "T:" || upperCase == "U:" ||
                upperCase == "V:" || upperCase == "W:" || upperCase == "X:" ||
                upperCase == "Y:" || upperCase == "Z:");
        }

        #endregion
    }
}
