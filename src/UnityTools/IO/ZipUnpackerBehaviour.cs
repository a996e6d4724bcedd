/*
 * Extracts a zip archive on a background thread and reports the outcome on Unity's main thread.
 * Unpack starts the worker, which writes progress, an error or completion into plain fields.
 * Update runs each frame, polls those flags, joins the finished thread and raises the matching
 * event. Cancel clears the unpacking flag that the worker's loop checks, waits for the worker,
 * resets all state and raises a Canceled failure. Init must be called before Unpack so that the
 * paths are set.
 */
using ICSharpCode.SharpZipLib.Core;
using ICSharpCode.SharpZipLib.Zip;
using System;
using System.IO;
using System.Threading;
using UnityEngine;

namespace UnityTools.IO
{
    public class ZipUnpackerBehaviour : MonoBehaviour
    {
        private string archivePath;
        private string targetDirectory;

        private Thread thread;
        private bool unpacking;
        private bool unpackingFinished;

        private bool hasError;
        private ArchiveUnpackError errorType;
        private string errorMessage;

        /// <summary>
        /// The worker sets this last, after filePath and the counts are written, and Update clears
        /// it once reported; if several entries finish between frames, only the latest is reported.
        /// </summary>
        private volatile bool hasProgress;
        private string filePath;
        private int fileCurrent;
        private int filesTotal;

        public event ArchiveUnpacker.ArchiveUnpackedDelegate ArchiveUnpacked;
        public event ArchiveUnpacker.ArchiveUnpackProgressDelegate ArchiveUnpackProgress;
        public event ArchiveUnpacker.ArchiveUnpackFailedDelegate ArchiveUnpackFailed;

        public void Init(string archivePath, string targetDirectory)
        {
            this.archivePath = archivePath;
            this.targetDirectory = targetDirectory;

            unpacking = false;
            unpackingFinished = false;

            hasError = false;
            errorMessage = string.Empty;

            hasProgress = false;
            filePath = string.Empty;
            fileCurrent = 0;
            filesTotal = 0;
        }

        public void Unpack()
        {
            if (thread != null)
            {
                return;
            }

            unpacking = true;

            // unpacking is set before the thread starts, since the worker's loop stops as soon as
            // it reads false.
            thread = new Thread(ExtractZipFile);
            thread.Start();
        }

        public void Cancel()
        {
            if (thread != null)
            {
                unpacking = false; // the worker stops before its next entry (Thread.Abort throws on .NET)
                // Join waits for the entry being copied to finish, so Cancel can block the caller
                // for that long.
                thread.Join();
                thread = null;

                // Reset after Join because a worker that leaves its loop early still sets
                // unpackingFinished; without this, a later Unpack would report completion at once.
                unpacking = false;
                unpackingFinished = false;

                hasError = false;
                errorMessage = string.Empty;

                hasProgress = false;
                filePath = string.Empty;
                fileCurrent = 0;
                filesTotal = 0;

                OnArchiveUnpackFailed(ArchiveUnpackError.Canceled, "Canceled by User");
            }
        }

        void Update()
        {
            if (unpacking)
            {
                if (hasProgress)
                {
                    OnArchiveUnpackProgress(filePath, fileCurrent, filesTotal);
                    hasProgress = false;
                }
                // Error and completion exclude each other, since the worker sets either hasError
                // in its catch or unpackingFinished at the end of its try.
                if (hasError)
                {
                    unpacking = false;
                    thread.Join();
                    thread = null;
                    OnArchiveUnpackFailed(errorType, errorMessage);
                }
                if (unpackingFinished)
                {
                    unpacking = false;
                    thread.Join();
                    thread = null;
                    OnArchiveUnpacked();
                }
            }
        }

        private void ExtractZipFile()
        {
            // No password is passed, so entries are read without one.
            ExtractZipFile(archivePath, string.Empty, targetDirectory);
        }

        private void ExtractZipFile(string archivePath, string password, string targetDirectory)
        {
            ZipFile zf = null;
            try
            {
                FileStream fs = File.OpenRead(archivePath);
                zf = new ZipFile(fs);
                if (!string.IsNullOrEmpty(password))
                {
                    zf.Password = password;
                }
                // i runs over every entry, directories included, so progress counts them too: with
                // a folder entry first and then two files, Count is 3 and the files report 2/3 and
                // 3/3.
                for (int i = 0; i < zf.Count && unpacking; i++)
                {
                    ZipEntry entry = zf[i];

                    if (!entry.IsFile)
                    {
                        // Ignore directories
                        continue;
                    }
                    String entryFileName = entry.Name;

                    byte[] buffer = new byte[4096];

                    String fullZipToPath = Path.Combine(targetDirectory, entryFileName);
                    string rootPath = Path.GetFullPath(targetDirectory);
                    // The trailing separator keeps a sibling such as /data/outside from passing
                    // the prefix test for /data/out.
                    if (!rootPath.EndsWith(Path.DirectorySeparatorChar.ToString()))
                    {
                        rootPath += Path.DirectorySeparatorChar;
                    }
                    // An entry named ../x.txt resolves to the parent of the target directory,
                    // fails this ordinal prefix test and is not written.
                    if (!Path.GetFullPath(fullZipToPath).StartsWith(rootPath, StringComparison.Ordinal))
                    {
                        // Skip entries that would land outside the target directory
                        continue;
                    }
                    string directoryName = Path.GetDirectoryName(fullZipToPath);
                    if (directoryName.Length > 0)
                        Directory.CreateDirectory(directoryName);

                    // Notify progress
                    filePath = fullZipToPath;
                    fileCurrent = i + 1;
                    filesTotal = (int)zf.Count;
                    hasProgress = true;

                    // The "using" will close the streams even if an exception occurs.
                    using (Stream zipStream = zf.GetInputStream(entry))
                    using (FileStream streamWriter = File.Create(fullZipToPath))
                    {
                        StreamUtils.Copy(zipStream, streamWriter, buffer);
                    }
                }
                unpackingFinished = true;
            }
            catch (Exception ex)
            {
                hasError = true;
                // Every exception, such as a missing archive or a corrupt entry, is reported as
                // IOException with the exception's message.
                errorType = ArchiveUnpackError.IOException;
                errorMessage = ex.Message;
            }
            finally
            {
                if (zf != null)
                {
                    zf.IsStreamOwner = true; // Makes close also shut the underlying stream
                    zf.Close(); // Ensure we release resources
                }
            }
        }

        private void OnArchiveUnpacked()
        {
            if (ArchiveUnpacked != null)
            {
                // Events are raised with a null sender; ZipUnpacker's handlers ignore it.
                ArchiveUnpacked(null);
            }
        }

        private void OnArchiveUnpackProgress(string filePath, int fileCurrent, int filesTotal)
        {
            if (ArchiveUnpackProgress != null)
            {
                ArchiveUnpackProgress(null, filePath, fileCurrent, filesTotal);
            }
        }

        private void OnArchiveUnpackFailed(ArchiveUnpackError error, string message)
        {
            if (ArchiveUnpackFailed != null)
            {
                ArchiveUnpackFailed(null, error, message);
            }
        }
    }
}
