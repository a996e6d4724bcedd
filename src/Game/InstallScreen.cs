using UnityEngine;
using System.IO;
using System;
using ICSharpCode.SharpZipLib.Zip;
using UnityTools.IO;
using UnityTools.Screens;
using UnityEngine.UI;

namespace Game
{
    /// <summary>
    /// Downloads the main OBB archive to a temporary file and renames it to its final path once
    /// complete. The user is then asked to restart.
    /// </summary>
    public class InstallScreen : UnityTools.Screens.Screen
    {
        // URL serveru na kterem jsou nahrane OBB balicky
        public static string ObbServerPrefix = "https://downloads.example/obb/";

        // Text kde se zobrazuji informace o prubehu stahovani
        public Text infoText;

        // Stahovac balicku obsahu
        private FileDownloader fileDownloader;

        // Cesta k finalnimu OBB souboru
        private string obbFilepath;

        // Cesta k docasnemu OBB souboru
        private string obbDownloadFilepath;

        // Nazev OBB souboru
        private string obbFilename;

        // URL kde se nachazi OBB soubor
        private string obbUrl;

        /// <summary>
        /// Holds the sleep timeout from before Activate, so Deactivate can put it back.
        /// </summary>
        private int sleepTimeout;

        public override void Init(ScreenManager screenManager, OpenScreenParams openScreenParams, float screenWidth, float screenHeight)
        {
            base.Init(screenManager, openScreenParams, screenWidth, screenHeight);

            // Informace o prubehu stahovani
            infoText.text = string.Empty;

            OnInitialized();
        }

        public override void Activate()
        {
            base.Activate();

            // Disable wake lock, kvuli dlouhemu stahovani archivu
            sleepTimeout = UnityEngine.Screen.sleepTimeout;
            // Keeps the device awake during the long download. The previous value has already been
            // saved on the line above.
            UnityEngine.Screen.sleepTimeout = SleepTimeout.NeverSleep;

            // Prestmavim background na tmavy
            DarkenBackground();

            // Nazev balicku
            string packageName = App.PackageName;

            // Verze balicku
            string packageVersion = App.BundleVersionCode.ToString();

            // Cesta k finalnimu souboru
            obbFilepath = AndroidObbUtils.GetMainObbFilepath(packageName, packageVersion);

            // Nazev finalniho obb souboru
            obbFilename = AndroidObbUtils.GetMainObbFilename(packageName, packageVersion);

            // Cesta k docasnemu souboru
            obbDownloadFilepath = obbFilepath + "_download";

            // Cesta k obb souboru, v datech
            obbUrl = ObbServerPrefix + obbFilename;

            Debug.Log("obbFilepath: " + obbFilepath);
            Debug.Log("obbDownloadFilepath: " + obbDownloadFilepath);
            Debug.Log("obbFilename: " + obbFilename);
            Debug.Log("obbUrl: " + obbUrl);

            // Informace o prubehu stahovani
            infoText.text = "Stahování dat 0 %";

            // Smazu docasny soubor pokud existuje
            DeleteTempArchive();

            // Oznacim archiv jako neinstalovany
            App.Instance.ObbInstaller.MarkAsNotInstalled();

            // Zapocnu stahovani souboru
            fileDownloader = new FileDownloader(obbUrl, obbDownloadFilepath);
            // Handlers are subscribed before Download starts, so no event arrives without a
            // handler.
            fileDownloader.FileDownloaded += FileDownloadedHander;
            fileDownloader.FileDownloadProgress += FileDownloadProgress;
            fileDownloader.FileDownloadFailed += FileDownloadFailedHandler;
            fileDownloader.Download();
        }

        public override void Deactivate()
        {
            base.Deactivate();

            // This only detaches the handlers and drops the reference. A running download no
            // longer updates this screen.
            ReleaseFileDownloader();

            // Vratim nastaveni
            UnityEngine.Screen.sleepTimeout = sleepTimeout;
        }

        private void DarkenBackground()
        {
            GameObject canvasObj = GameObject.Find("BackgroundCanvas");
            if (canvasObj != null)
            {
                Image image = canvasObj.GetComponentInChildren<Image>();
                if (image != null)
                {
                    image.color = new Color32(0x4F, 0x4F, 0x4F, 0xFF);
                }
            }
        }

        private void ReleaseFileDownloader()
        {
            if (fileDownloader != null)
            {
                fileDownloader.FileDownloaded -= FileDownloadedHander;
                fileDownloader.FileDownloadProgress -= FileDownloadProgress;
                fileDownloader.FileDownloadFailed -= FileDownloadFailedHandler;
                fileDownloader = null;
            }
        }

        private void FileDownloadedHander(FileDownloader sender)
        {
            // Handlers are detached first, so a late progress event cannot overwrite the 100 %
            // text.
            ReleaseFileDownloader();

            Debug.Log("Obb balicek uspesne stazen");

            infoText.text = "Stahování dat 100 %";

            // Chvili pockam, presunu stazeny archiv a info o stahovani oznacim za dokonceno
            Invoke("MoveFinalFileAndFinish", 0.5f);
        }

        private void MoveFinalFileAndFinish()
        {
            try
            {
                // File.Move throws if the destination exists, so any old archive is removed first.
                if (File.Exists(obbFilepath))
                {
                    File.Delete(obbFilepath);
                }
                File.Move(obbDownloadFilepath, obbFilepath);
            }
            catch (Exception e)
            {
                // On failure the downloaded temporary file is left where it is.
                Debug.LogWarning(e.Message);
                infoText.text = "Při stahování dat došlo k chybě\n\nRestarujte aplikaci, případně zkuste aplikaci opětovně instalovat z Google Play.\n\n" + e.Message;
                return;
            }

            // Oznamim instalatoru ze obsah OBB archivu neni dosud rozbaleny
            App.Instance.ObbInstaller.MarkAsNotInstalled();

            infoText.text = "Hotovo\n\nProsím restartujte aplikaci";
        }

        private void FileDownloadFailedHandler(FileDownloader sender, FileDownloadError error, string message)
        {
            ReleaseFileDownloader();

            // Smazu docasny soubor pokud existuje
            DeleteTempArchive();

            infoText.text = "Při stahování dat došlo k chybě\n\nRestarujte aplikaci, případně zkuste aplikaci opětovně instalovat z Google Play.\n\n" + error.ToString() + "; " + message;
        }

        private void FileDownloadProgress(FileDownloader sender, long bytesDownloaded, long bytesTotal)
        {
            float progress = 0;
            // An unknown or zero total shows 0 %, and the ratio is capped at 1. For example, 50 MB
            // of 100 MB gives 0.5, shown as 50 %. Flooring means 99.9 % shows 99, and 100 appears
            // only when complete.
            if (bytesTotal > 0)
            {
                progress = (float)bytesDownloaded / (float)bytesTotal;
                if (progress > 1f)
                {
                    progress = 1f;
                }
            }
            int displayProgress = Mathf.FloorToInt(progress * 100);
            infoText.text = "Stahování dat " + displayProgress + " %";
        }

        /// <summary>
        /// Deletes both the final and the partial archive, so each download starts from nothing.
        /// File.Delete ignores a missing file. An exception from the first delete skips the second,
        /// and it is only logged.
        /// </summary>
        public void DeleteTempArchive()
        {
            // Pokud existuje docasny archiv smazu ho
            try
            {
                File.Delete(obbFilepath);
                File.Delete(obbDownloadFilepath);
            }
            catch (Exception e)
            {
                Debug.LogWarning(e.Message);
            }
        }
    }
}
