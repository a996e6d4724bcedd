/*
 * Installs one AssetPackage at a time: FileDownloader fetches its archive into the local
 * repository, then ZipUnpacker extracts it into the install root. Progress and the outcome are
 * reported through three events. The package field doubles as the busy flag: InstallPackage
 * ignores calls while it is set, and the installed and failed paths both clear it. Each helper
 * gets its handlers attached when created and detached again in its success handler, its failure
 * handler or Cancel, and its field is nulled. The package's Downloaded and Installed flags let
 * InstallPackage skip phases already done.
 */
using System.IO;
using UnityEngine;

namespace UnityTools.IO
{
    public class PackageInstaller
    {
        /// <summary>
        /// VerifyPaths makes both local paths end in the platform directory separator and the base
        /// URL end in '/', so the URL properties can append the package name directly.
        /// </summary>
        private string packageLocalRepository;
        private string packageInstallRoot;
        private string packageBaseUrl;
        private string packageSuffix;

        /// <summary>
        /// Package currently being installed; non-null means busy. It is cleared before any
        /// completion or failure event is raised.
        /// </summary>
        private AssetPackage package;

        /// <summary>
        /// Non-null only while their phase runs. Every exit path unsubscribes the handlers before
        /// nulling these.
        /// </summary>
        private FileDownloader fileDownloader;
        private ArchiveUnpacker archiveUnpacker;

        public PackageInstaller(string packageLocalRepository, string packageInstallRoot, string packageBaseUrl, string packageSuffix)
        {
            this.packageLocalRepository = packageLocalRepository;
            this.packageInstallRoot = packageInstallRoot;
            this.packageBaseUrl = packageBaseUrl;
            this.packageSuffix = packageSuffix;

            // VerifyPaths reads the last character of each string, so an empty argument throws
            // IndexOutOfRangeException and a null one throws NullReferenceException.
            VerifyPaths();
        }

        public event PackageInstalledDelegate PackageInstalled;
        public event PackageInstallProgressDelegate PackageInstallProgress;
        public event PackageInstallFailedDelegate PackageInstallFailed;

        public void InstallPackage(AssetPackage package)
        {
            // A call made while another package is in progress returns without raising any event.
            if (this.package != null)
            {
                return;
            }
            this.package = package;
            // Already installed: nothing is downloaded or unpacked, and PackageInstalled is raised
            // at once.
            if (package.Installed)
            {
                this.package = null;
                OnPackageInstalled();
                return;
            }
            // When Downloaded is set, the file at LocalPackageUrl is unpacked directly; the flag
            // is not checked against the disk here.
            if (package.Downloaded == false)
            {
                DownloadPackage();
            }
            else
            {
                UnpackPackage();
            }
        }

        public void Cancel()
        {
            // Does nothing when idle. Handlers are detached before each helper's Cancel runs, so
            // the helpers' own callbacks no longer reach this installer; listeners get
            // PackageInstallFailed with Canceled instead.
            if (package != null)
            {
                if (fileDownloader != null)
                {
                    fileDownloader.FileDownloaded -= FileDownloadedHander;
                    fileDownloader.FileDownloadProgress -= FileDownloadProgress;
                    fileDownloader.FileDownloadFailed -= FileDownloadFailedHandler;
                    fileDownloader.Cancel();
                    fileDownloader = null;
                }
                if (archiveUnpacker != null)
                {
                    archiveUnpacker.ArchiveUnpacked -= ArchiveUnpackedHandler;
                    archiveUnpacker.ArchiveUnpackProgress -= ArchiveUnpackProgressHandler;
                    archiveUnpacker.ArchiveUnpackFailed -= ArchiveUnpackFailedHandler;
                    archiveUnpacker.Cancel();
                    archiveUnpacker = null;
                }
                package = null;
                OnPackageInstallFailed(PackageInstallError.Canceled, "Canceled by User");
            }
        }

        private void VerifyPaths()
        {
            // Example: a repository of "Packages" becomes "Packages/" on a platform whose
            // separator is '/', and a base URL of "cdn/pkgs" becomes "cdn/pkgs/".
            if (packageLocalRepository[packageLocalRepository.Length - 1] != Path.DirectorySeparatorChar)
            {
                packageLocalRepository += Path.DirectorySeparatorChar;
            }
            if (packageInstallRoot[packageInstallRoot.Length - 1] != Path.DirectorySeparatorChar)
            {
                packageInstallRoot += Path.DirectorySeparatorChar;
            }
            if (packageBaseUrl[packageBaseUrl.Length - 1] != '/')
            {
                packageBaseUrl += '/';
            }
        }

        private void DownloadPackage()
        {
            // Downloads from PackageUrl to LocalPackageUrl. A zero-progress Downloading event goes
            // out before Download starts, so listeners see the phase begin before any progress
            // from the downloader.
            fileDownloader = new FileDownloader(PackageUrl, LocalPackageUrl);
            fileDownloader.FileDownloaded += FileDownloadedHander;
            fileDownloader.FileDownloadProgress += FileDownloadProgress;
            fileDownloader.FileDownloadFailed += FileDownloadFailedHandler;
            OnPackageInstallProgress(PackageInstallPhase.Downloading, 0f);
            fileDownloader.Download();
        }

        private void UnpackPackage()
        {
            // Extracts the archive stored at LocalPackageUrl into packageInstallRoot.
            archiveUnpacker = new ZipUnpacker(LocalPackageUrl, packageInstallRoot);
            archiveUnpacker.ArchiveUnpacked += ArchiveUnpackedHandler;
            archiveUnpacker.ArchiveUnpackProgress += ArchiveUnpackProgressHandler;
            archiveUnpacker.ArchiveUnpackFailed += ArchiveUnpackFailedHandler;
            OnPackageInstallProgress(PackageInstallPhase.Unpacking, 0f);
            archiveUnpacker.Unpack();
        }

        /// <summary>
        /// Example: base "cdn/", name "maps" and suffix ".zip" give "cdn/maps.zip". Returns an
        /// empty string when no install is in progress.
        /// </summary>
        private string PackageUrl
        {
            get
            {
                if (package == null)
                {
                    return string.Empty;
                }
                return packageBaseUrl + package.PackageName + packageSuffix;
            }
        }

        private string LocalPackageUrl
        {
            get
            {
                if (package == null)
                {
                    return string.Empty;
                }
                return packageLocalRepository + package.PackageName + packageSuffix;
            }
        }

        /// <summary>
        /// package is cleared before the event fires, so a handler can start another install from
        /// inside it.
        /// </summary>
        private void OnPackageInstalled()
        {
            package = null;

            if (PackageInstalled != null)
            {
                PackageInstalled(this);
            }
        }

        private void OnPackageInstallProgress(PackageInstallPhase installPhase, float progress)
        {
            if (PackageInstallProgress != null)
            {
                PackageInstallProgress(this, installPhase, progress);
            }
        }

        private void OnPackageInstallFailed(PackageInstallError error, string message)
        {
            package = null;

            if (PackageInstallFailed != null)
            {
                PackageInstallFailed(this, error, message);
            }
        }

        /// <summary>
        /// Marks the package Downloaded, so a later install of the same package skips the download,
        /// then moves straight on to unpacking.
        /// </summary>
        private void FileDownloadedHander(FileDownloader sender)
        {
            if (fileDownloader != null)
            {
                fileDownloader.FileDownloaded -= FileDownloadedHander;
                fileDownloader.FileDownloadProgress -= FileDownloadProgress;
                fileDownloader.FileDownloadFailed -= FileDownloadFailedHandler;
                fileDownloader = null;
            }

            package.Downloaded = true;

            UnpackPackage();
        }

        private void FileDownloadFailedHandler(FileDownloader sender, FileDownloadError error, string message)
        {
            if (fileDownloader != null)
            {
                fileDownloader.FileDownloaded -= FileDownloadedHander;
                fileDownloader.FileDownloadProgress -= FileDownloadProgress;
                fileDownloader.FileDownloadFailed -= FileDownloadFailedHandler;
                fileDownloader = null;
            }

            package.Downloaded = false;

            // The message gets the prefix "FileDownloadError." followed by the enum name, then the
            // downloader's own message.
            OnPackageInstallFailed(PackageInstallError.DownloadError, "FileDownloadError." + error.ToString() + " " + message);
        }

        /// <summary>
        /// The fraction is clamped to 1. A total of zero or less, meaning the size is unknown,
        /// reports 0. Example: 512 of 2048 bytes gives 0.25.
        /// </summary>
        private void FileDownloadProgress(FileDownloader sender, long bytesDownloaded, long bytesTotal)
        {
            float progress = 0f;
            if (bytesTotal > 0)
            {
                progress = (float)bytesDownloaded / (float)bytesTotal;
                if (progress > 1f)
                {
                    progress = 1f;
                }
            }

            OnPackageInstallProgress(PackageInstallPhase.Downloading, progress);
        }

        /// <summary>
        /// Installed is set before PackageInstalled is raised, so handlers that persist the flags
        /// record the finished state.
        /// </summary>
        private void ArchiveUnpackedHandler(ArchiveUnpacker sender)
        {
            if (archiveUnpacker != null)
            {
                archiveUnpacker.ArchiveUnpacked -= ArchiveUnpackedHandler;
                archiveUnpacker.ArchiveUnpackProgress -= ArchiveUnpackProgressHandler;
                archiveUnpacker.ArchiveUnpackFailed -= ArchiveUnpackFailedHandler;
                archiveUnpacker = null;
            }

            package.Installed = true;

            OnPackageInstalled();
        }

        /// <summary>
        /// Example: file 3 of 12 gives 0.25. A filesTotal of 0 reports 0.
        /// </summary>
        private void ArchiveUnpackProgressHandler(ArchiveUnpacker sender, string filePath, int fileCurrent, int filesTotal)
        {
            float progress = 0f;
            if (filesTotal > 0)
            {
                progress = (float)fileCurrent / (float)filesTotal;
                if (progress > 1f)
                {
                    progress = 1f;
                }
            }

            OnPackageInstallProgress(PackageInstallPhase.Unpacking, progress);
        }

        /// <summary>
        /// Only Installed is reset. Downloaded stays true, so a retry unpacks the existing file
        /// without downloading it again.
        /// </summary>
        private void ArchiveUnpackFailedHandler(ArchiveUnpacker sender, ArchiveUnpackError error, string message)
        {
            if (archiveUnpacker != null)
            {
                archiveUnpacker.ArchiveUnpacked -= ArchiveUnpackedHandler;
                archiveUnpacker.ArchiveUnpackProgress -= ArchiveUnpackProgressHandler;
                archiveUnpacker.ArchiveUnpackFailed -= ArchiveUnpackFailedHandler;
                archiveUnpacker = null;
            }

            package.Installed = false;

            OnPackageInstallFailed(PackageInstallError.UnpackError, "ArchiveUnpackError." + error.ToString() + " " + message);
        }
    }
}
