/*
 * Byte counters and ratio for one observed download; RallarexDownloadObserver reads only
 * totalBytes.
 */
namespace Assets.Scripts.Mdl.RallarexDownload
{
    public class RallarexDownloadObserverEntity
    {
        public ulong totalBytes;
        public ulong downloadedBytes;
        public ulong downloadedBytesTemp;
        public float downloadRatio;
    }
}
