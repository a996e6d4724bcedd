/*
 * Records a package name and two flags, downloaded and installed, which start false. The flags
 * change only when the public properties are set; the class itself does no downloading or
 * installing.
 */
namespace UnityTools.IO
{
    /// <summary>
    /// Instalace předdefinovaných archivovaných balíčků (assets packages), případně dalších souborů s izolovanou metodou instalace.
    /// </summary>
    public class AssetPackage
    {
        /// <summary>
        /// Set by the constructor and exposed read-only.
        /// </summary>
        private string packageName;
        private bool downloaded;
        private bool installed;

        public AssetPackage(string packageName)
        {
            this.packageName = packageName;
            downloaded = false;
            installed = false;
        }

        public string PackageName
        {
            get
            {
                return packageName;
            }
        }

        /// <summary>
        /// Nothing links the two flags, so Installed can be true while Downloaded is false.
        /// </summary>
        public bool Downloaded
        {
            get
            {
                return downloaded;
            }

            set
            {
                downloaded = value;
            }
        }

        public bool Installed
        {
            get
            {
                return installed;
            }

            set
            {
                installed = value;
            }
        }
    }
}
