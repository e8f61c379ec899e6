/*
 * Counts a bundle download result as an error only when it is DownloadError or
 * NoInternetConnection.
 */
namespace Assets.Scripts.Mdl.Lms.LmsDownload.CollectiveBundleDownload
{
    public static class BDCompleteResultExt
    {
        public static bool IsError(this BDCompleteResult state)
        {
            return state == BDCompleteResult.DownloadError
                   || state == BDCompleteResult.NoInternetConnection;
        }
    }
}
