/*
 * Bundle download preparation outcome; values step by 100, from UserBlockedBefore 100 to
 * ConnectionError 600.
 */
namespace Assets.Scripts.Mdl.Lms.LmsDownload.CollectiveBundleDownload {
    public enum BDPrepareResult{
        UserBlockedBefore = 100,
        DownloadStarted = 200,
        ContinueDownloading = 300,
        NoNeeded = 400,
        ComfirmationNotPassed = 500,
        ConnectionError = 600
    }
}
