/*
 * Keeps, per local repository, a list of packages with their Downloaded and Installed flags,
 * stored in PlayerPrefs. For each install request it starts a fresh PackageInstaller and maps its
 * three events onto one InstallProgress callback. The list is loaded once in the constructor. It
 * is saved when InstallPackage resets or adds an entry, and again after a successful install. The
 * PlayerPrefs key contains the normalized repository path, so managers for different repositories
 * keep separate lists.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace UnityTools.IO
{
    public class PackageManager
    {
        private string packageLocalRepository;
        private string packageInstallRoot;
        private string packageBaseUrl;
        private string packageSuffix;

        /// <summary>
        /// Lookups are linear and return the first entry whose name matches exactly,
        /// case-sensitively.
        /// </summary>
        private List<AssetPackage> packages;

        public PackageManager(string packageLocalRepository, string packageInstallRoot, string packageBaseUrl, string packageSuffix)
        {
            this.packageLocalRepository = packageLocalRepository;
            this.packageInstallRoot = packageInstallRoot;
            this.packageBaseUrl = packageBaseUrl;
            this.packageSuffix = packageSuffix;

            VerifyPaths();
            LoadPackagesMetadata();
        }

        public string PackageBaseUrl
        {
            get { return packageBaseUrl; }
        }

        public string PackageSuffix
        {
            get { return packageSuffix; }
        }

        public string PackageLocalRepository
        {
            get { return packageLocalRepository; }
        }

        public string PackageInstallRoot
        {
            get { return packageInstallRoot; }
        }

        public bool HasPackage(string packageName)
        {
            for (int i = 0; i < packages.Count; i++)
            {
                if (packages[i].PackageName == packageName)
                {
                    return true;
                }
            }
            return false;
        }

        public AssetPackage GetPackage(string packageName)
        {
            for (int i = 0; i < packages.Count; i++)
            {
                if (packages[i].PackageName == packageName)
                {
                    return packages[i];
                }
            }
            return null;
        }

        public bool IsPackageInstalled(string packageName)
        {
            AssetPackage package = GetPackage(packageName);
            if (package != null)
            {
                return package.Installed;
            }
            return false;
        }

        public void InstallPackage(string packageName, InstallProgress progressCallback)
        {
            AssetPackage package = GetPackage(packageName);
            // Requesting an install always resets both flags, forcing a fresh download and unpack
            // even for an installed package. The reset is saved before the installer starts.
            if (package != null)
            {
                package.Downloaded = false;
                package.Installed = false;
            }
            else
            {
                package = new AssetPackage(packageName);
                packages.Add(package);
            }
            SavePackagesMetadata();

            // Each call creates its own installer, so the busy check inside PackageInstaller does
            // not stop a second call on this manager.
            PackageInstaller installer = new PackageInstaller(packageLocalRepository, packageInstallRoot, packageBaseUrl, packageSuffix);
            // The installer set the flags on the same AssetPackage object held in the list, so
            // saving here stores the installed state. The callback then gets (true, true, 1f).
            installer.PackageInstalled += (sender) =>
            {
                SavePackagesMetadata();
                if (progressCallback != null)
                {
                    progressCallback(true, true, 1f);
                }
            };
            // Downloading fills 0 to 0.5 of the total and unpacking fills 0.5 to 1. Example:
            // unpacking at 0.4 gives 0.5 + 0.2 = 0.7, and downloading at 0.4 gives 0.2.
            installer.PackageInstallProgress += (sender, installPhase, progress) =>
            {
                if (progressCallback != null)
                {
                    float totalProgress = 0f;
                    if (installPhase == PackageInstallPhase.Unpacking)
                    {
                        totalProgress = 1f / 2f;
                    }
                    totalProgress += progress / 2f;
                    progressCallback(false, false, totalProgress);
                }
            };
            // Nothing is saved on failure, so PlayerPrefs keeps the reset flags written before the
            // install started.
            installer.PackageInstallFailed += (sender, error, message) =>
            {
                if (progressCallback != null)
                {
                    progressCallback(true, false, 0f);
                }
            };
            installer.InstallPackage(package);
        }

        /// <summary>
        /// Same composition as PackageInstaller.PackageUrl, so both point at the same file for a
        /// given name.
        /// </summary>
        public string GetPackageUrl(string packageName)
        {
            return packageBaseUrl + packageName + packageSuffix;
        }

        public string GetLocalPackageUrl(string packageName)
        {
            return packageLocalRepository + packageName + packageSuffix;
        }

        private void VerifyPaths()
        {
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

        /// <summary>
        /// Example: repository "Packages/" gives the key "packagemanager.Packages/".
        /// </summary>
        private string PlayerPrefsKey
        {
            get
            {
                return "packagemanager." + packageLocalRepository;
            }
        }

        /// <summary>
        /// Stored format: comma-separated rows of name:Downloaded:Installed, for example
        /// "maps:True:False". Rows without exactly three non-empty parts are skipped. bool.Parse
        /// throws on any other text in a flag position. Package names must contain no ',' or ':' to
        /// read back as written.
        /// </summary>
        private void LoadPackagesMetadata()
        {
            string data = PlayerPrefs.GetString(PlayerPrefsKey, string.Empty);

            packages = new List<AssetPackage>();

            string[] rows = data.Split(new char[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < rows.Length; i += 1)
            {
                string[] datas = rows[i].Split(new char[] { ':' }, System.StringSplitOptions.RemoveEmptyEntries);
                if (datas.Length == 3)
                {
                    AssetPackage package = new AssetPackage(datas[0]);
                    package.Downloaded = bool.Parse(datas[1]);
                    package.Installed = bool.Parse(datas[2]);
                    packages.Add(package);
                }
            }
        }

        /// <summary>
        /// Flags are written with bool's ToString ("True"/"False"), which bool.Parse reads back.
        /// Example: two packages give "maps:True:True,ui:False:False". An empty list stores an
        /// empty string.
        /// </summary>
        private void SavePackagesMetadata()
        {
            string data = string.Empty;
            for (int i = 0; i < packages.Count; i++)
            {
                if (data != string.Empty)
                {
                    data += ",";
                }
                data += packages[i].PackageName + ":" + packages[i].Downloaded + ":" + packages[i].Installed;
            }
            PlayerPrefs.SetString(PlayerPrefsKey, data);
        }
    }
}
