/*
 * Runs zip extraction through a hidden GameObject carrying a ZipUnpackerBehaviour that survives
 * scene loads, and forwards its completion, progress and failure events to the base class
 * notifiers. The behaviour field is the only state: it is non-null while a run is active and
 * cleared when the run ends, so Unpack can start again afterwards.
 */
using ICSharpCode.SharpZipLib.Core;
using ICSharpCode.SharpZipLib.Zip;
using UnityEngine;

namespace UnityTools.IO
{
    public class ZipUnpacker : ArchiveUnpacker
    {
        private ZipUnpackerBehaviour behaviour;

        public ZipUnpacker(string archivePath, string targetDirectory) : base(archivePath, targetDirectory)
        {
        }

        public override void Unpack()
        {
            // A second call while a run is active is ignored.
            if (behaviour != null)
            {
                return;
            }

            GameObject gameObject = new GameObject("ZipUnpackerBehaviour");
            // DontDestroyOnLoad keeps the host alive across scene loads, because its Update polls
            // the extraction thread.
            GameObject.DontDestroyOnLoad(gameObject);

            behaviour = gameObject.AddComponent<ZipUnpackerBehaviour>();
            behaviour.Init(archivePath, targetDirectory);
            behaviour.ArchiveUnpacked += ArchiveUnpackedHandler;
            behaviour.ArchiveUnpackProgress += ArchiveUnpackProgressHandler;
            behaviour.ArchiveUnpackFailed += ArchiveUnpackFailedHandler;

            behaviour.Unpack();
        }

        public override void Cancel()
        {
            if (behaviour != null)
            {
                // behaviour.Cancel raises the Canceled failure synchronously, so the failure
                // handler runs before this Destroy.
                behaviour.Cancel();
                GameObject.Destroy(behaviour.gameObject);
                behaviour = null;
            }
        }

        private void ArchiveUnpackedHandler(ArchiveUnpacker sender)
        {
            GameObject.Destroy(behaviour.gameObject);
            behaviour = null;

            OnArchiveUnpacked();
        }

        private void ArchiveUnpackProgressHandler(ArchiveUnpacker sender, string filePath, int fileCurrent, int filesTotal)
        {
            OnArchiveUnpackProgress(filePath, fileCurrent, filesTotal);
        }

        private void ArchiveUnpackFailedHandler(ArchiveUnpacker sender, ArchiveUnpackError error, string message)
        {
            // Cancel releases the behaviour itself
            if (error != ArchiveUnpackError.Canceled)
            {
                GameObject.Destroy(behaviour.gameObject);
                behaviour = null;
            }

            OnArchiveUnpackFailed(error, message);
        }
    }
}
