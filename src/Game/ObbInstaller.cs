/*
 * Unpacks the Android main expansion archive into an "obb/" folder under persistentDataPath,
 * driven by a ZipUnpacker and its events. Install resets state, marks content as not installed,
 * deletes the old folder and starts unpacking. The progress, completion and failure handlers
 * update percentProgress, hasError and errorMessage, which callers poll through the properties.
 * Install state lives in Settings under "InstalledObbVersion": the bundle version code means
 * installed, and -1 means not installed. ReleaseUnpacker cancels the unpacker and detaches its
 * handlers, so Installing turns false after completion, failure or cancellation.
 */
using UnityEngine;
using UnityTools.Core;
using UnityTools.IO;
using UnityEngine.SceneManagement;
using System;
using System.IO;

namespace Game
{
	public class ObbInstaller
	{
		ZipUnpacker unpacker;
		int percentProgress;
		bool hasError;
		string errorMessage = string.Empty;
		
		public bool UsingObb
		{
			get { return Application.platform == RuntimePlatform.Android && App.UsingObb; }
		}
		
		public string ObbInstallPath
		{
			get
			{
				string installPath = Application.persistentDataPath;
				// Adds a slash only when one is missing, so ".../files" becomes ".../files/obb/".
				if (installPath[installPath.Length - 1] != '/')
				{
					installPath += '/';
				}
				installPath += "obb/";
				
				return installPath;
			}
		}

		public bool ObbContentInstalled
		{
			get
			{
				// Any other stored value, including -1, reads as not installed, so a new version
				// code forces a reinstall.
				return Settings.GetInt("InstalledObbVersion") == App.BundleVersionCode;
			}
		}

		public bool MainObbFileExists
		{
			get
			{
				string packageName = App.PackageName;
				string versionCode = App.BundleVersionCode.ToString();
				
				return AndroidObbUtils.MainObbFileExists(packageName, versionCode);
			}
		}

		public bool Installing
		{
			get
			{
				return unpacker != null;
			}
		}
		
		public bool HasError
		{
			get
			{
				return hasError;
			}
		}
		
		public string ErrorMessage
		{
			get
			{
				return errorMessage;
			}
		}

		public void Install()
		{
			// Stops any running unpack and detaches its handlers so that an old run cannot report
			// into the new one.
			ReleaseUnpacker();
			
			percentProgress = 0;
			hasError = false;
			errorMessage = string.Empty;
			
			// Marked before any files are touched, so an interrupted install is not taken as
			// complete.
			MarkAsNotInstalled();
		
			string packageName = App.PackageName;
			string versionCode = App.BundleVersionCode.ToString();
			
			string obbFilepath = AndroidObbUtils.GetMainObbFilepath(packageName, versionCode);
			string obbInstallPath = ObbInstallPath;
			
			Debug.Log("obbFilepath: " + obbFilepath);
			Debug.Log("obbInstallPath: " + obbInstallPath);
			
			// DeleteDirectory logs and swallows exceptions, so a missing folder on a first install
			// does not stop the run.
			DeleteDirectory(obbInstallPath);
			
			unpacker = new ZipUnpacker(obbFilepath, obbInstallPath);
			unpacker.ArchiveUnpacked += ArchiveUnpackedHandler;
			unpacker.ArchiveUnpackProgress += ArchiveUnpackProgressHandler;
			unpacker.ArchiveUnpackFailed += ArchiveUnpackFailedHandler;
			unpacker.Unpack();
		}
		
		public int PercentProgress
		{
			get { return percentProgress; }
		}
		
		public void CancelInstallation()
		{
			// Acts only while an install is running; the error from a failed run stays readable
			// otherwise.
			if (unpacker != null)
			{
				ReleaseUnpacker();
				
				hasError = false;
				errorMessage = string.Empty;
			}
		}
		
		public void MarkAsInstalled()
		{
			Settings.SetInt("InstalledObbVersion", App.BundleVersionCode);
			Settings.ForceSave();
		}
		
		public void MarkAsNotInstalled()
		{
			Settings.SetInt("InstalledObbVersion", -1);
			Settings.ForceSave();
		}
		
		void ReleaseUnpacker()
		{
			if (unpacker != null)
			{
				unpacker.Cancel();
			
				unpacker.ArchiveUnpacked -= ArchiveUnpackedHandler;
				unpacker.ArchiveUnpackProgress -= ArchiveUnpackProgressHandler;
				unpacker.ArchiveUnpackFailed -= ArchiveUnpackFailedHandler;
				unpacker = null;
			}
		}
		
		/// <summary>
		/// Recursive delete; any exception, such as a missing folder, is only logged as a warning.
		/// </summary>
		public void DeleteDirectory(string path)
		{
			try
			{
				Directory.Delete(path, true);
			}
			catch (Exception e)
			{
				Debug.LogWarning(e.Message);
			}
		}
		
		void ArchiveUnpackedHandler(ArchiveUnpacker sender)
		{
			Debug.Log("OBB UNPACKED");
			
			percentProgress = 100;
			hasError = false;
			errorMessage = string.Empty;
			
			// Removes the unpacked assets/bin subfolder before the content is marked installed.
			string assetsBinPath = ObbInstallPath + "assets/bin";
			Directory.Delete(assetsBinPath, true);
			
			// Released before marking, so Installing is already false when ObbContentInstalled
			// turns true.
			ReleaseUnpacker();
			
			MarkAsInstalled();
		}
		
		void ArchiveUnpackProgressHandler(ArchiveUnpacker sender, string filePath, int fileCurrent, int filesTotal)
		{
			Debug.Log("OBB UNPACK PROGRESS: " + fileCurrent + " / " + filesTotal);
			
			// Float division, so 3 of 8 files gives 0.375, which floors to 37; the full 100 is set
			// only by the completion handler.
			float progress = (float)fileCurrent / (float)filesTotal;
			percentProgress = Mathf.FloorToInt(progress * 100);
			
			// Rewritten on every progress event, so the stored state reads not installed while
			// files are being written.
			MarkAsNotInstalled();
		}
		
		void ArchiveUnpackFailedHandler(ArchiveUnpacker sender, ArchiveUnpackError error, string message)
		{
			Debug.Log("OBB UNPACK FAILED: " + error + "; " + message);
			
			hasError = true;
			errorMessage = error.ToString() + "; " + message;

			// Released so Installing is false; HasError stays true until the next Install.
			ReleaseUnpacker();
			
			MarkAsNotInstalled();
		}
	}
}
