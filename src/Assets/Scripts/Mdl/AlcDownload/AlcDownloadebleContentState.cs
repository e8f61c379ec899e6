/*
 * Download state of a content item: idle, downloading, completed or canceled.
 */
namespace Assets.Scripts.Mdl.AlcDownload {
    public enum AlcDownloadebleContentState {
        Idle, Downloading, Completed, Canceled
    }
}
