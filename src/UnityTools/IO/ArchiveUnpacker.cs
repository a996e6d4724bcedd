/*
 * Abstract base for unpackers that extract an archive file into a target directory. Subclasses
 * implement Unpack and Cancel and report completion, per-file progress or failure by calling the
 * protected On methods, which raise the matching events. Each On method copies the event into a
 * local variable before the null check, so a handler removed between the check and the call cannot
 * cause a null invocation.
 */
using BestHTTP;
using UnityEngine;

namespace UnityTools.IO
{
	/// <summary>
	/// Rozbalovač archivů ve formátu ZIP.
	/// </summary>
	public abstract class ArchiveUnpacker
	{
		/// <summary>
		/// Both paths are set once by the constructor and left for subclasses to read.
		/// </summary>
		protected string archivePath;
		protected string targetDirectory;

		public ArchiveUnpacker(string archivePath, string targetDirectory)
		{
			this.archivePath = archivePath;
			this.targetDirectory = targetDirectory;
		}

		public abstract void Unpack();

		public abstract void Cancel();

		public delegate void ArchiveUnpackedDelegate(ArchiveUnpacker unpacker);
		public event ArchiveUnpackedDelegate ArchiveUnpacked;

		/// <summary>
		/// Progress reports the current file path together with its position and the total file
		/// count.
		/// </summary>
		public delegate void ArchiveUnpackProgressDelegate(ArchiveUnpacker unpacker, string filePath, int fileCurrent, int filesTotal);
		public event ArchiveUnpackProgressDelegate ArchiveUnpackProgress;

		public delegate void ArchiveUnpackFailedDelegate(ArchiveUnpacker unpacker, ArchiveUnpackError error, string message);
		public event ArchiveUnpackFailedDelegate ArchiveUnpackFailed;

		protected void OnArchiveUnpacked()
		{
			ArchiveUnpackedDelegate ev = ArchiveUnpacked;
			if (ev != null)
			{
				ev(this);
			}
		}

		protected void OnArchiveUnpackProgress(string filePath, int fileCurrent, int filesTotal)
		{
			ArchiveUnpackProgressDelegate ev = ArchiveUnpackProgress;
			if (ev != null)
			{
				ev(this, filePath, fileCurrent, filesTotal);
			}
		}

		protected void OnArchiveUnpackFailed(ArchiveUnpackError error, string message)
		{
			ArchiveUnpackFailedDelegate ev = ArchiveUnpackFailed;
			if (ev != null)
            {
                ev(this, error, message);
            }
        }
	}
}
