/*
 * Error kinds, phases and callback signatures for file downloads, archive unpacking and
 * PackageInstaller installs. An install failure names the stage that failed (download or unpack)
 * or cancellation, and carries a message. Install progress reports the phase with a float.
 * InstallProgress folds finished, success and progress into a single callback.
 */
namespace UnityTools.IO
{
	public enum FileDownloadError
	{
		InvalidUrl,
		IOException,
		Canceled,
		Timeout,
		ServerError,
		NullResponse,
		HttpStatus
	}

	public enum ArchiveUnpackError
	{
		Canceled,
		IOException
	}

	public enum PackageInstallError
	{
		Canceled,
		DownloadError,
		UnpackError
	}

	public enum PackageInstallPhase
	{
		Downloading,
		Unpacking
	}

	public delegate void PackageInstalledDelegate(PackageInstaller sender);

	public delegate void PackageInstallProgressDelegate(PackageInstaller sender, PackageInstallPhase installPhase, float progress);

	public delegate void PackageInstallFailedDelegate(PackageInstaller sender, PackageInstallError error, string message);

	/// <summary>
	/// Progress of PackageManager.InstallPackage: finished, whether it succeeded, and the total progress 0..1.
	/// </summary>
	public delegate void InstallProgress(bool finished, bool success, float progress);
}
