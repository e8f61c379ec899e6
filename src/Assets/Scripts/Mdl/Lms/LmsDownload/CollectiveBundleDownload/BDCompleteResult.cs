namespace Assets.Scripts.Mdl.Lms.LmsDownload.CollectiveBundleDownload {
    /// <summary>
    /// Gaps between values are explicit; NoNeeded is 50 here but 400 in BDPrepareResult, so never
    /// cast between these two enums.
    /// </summary>
    public enum BDCompleteResult {
        NoNeeded = 50,                      // no bundle remains to be downloaded
        UserBlockedBefore = 100,            // can not be downloaded cause user use not given permission
        UserCanceled = 150,                 // when user tap the cancel button
        AllBundlesDownload = 200,           // all bundle has been downloaded
        SceneBundlesDownloaded = 210,       // scene level bundles has been downloaded
        ContinueDownloading = 300,          // required but could not happen now(ex: there is a false on user settings or no internet connection)
        NoInternetConnection = 600,
        DownloadError = 700
    }
}
