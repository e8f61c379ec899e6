/*
 * Bundle download panel state with values spaced by ten, Idle at zero.
 */
namespace Assets.Scripts.Mdl.Lms.LmsDownload.CollectiveBundleDownload {
    public enum BDControlPanelState {
        Idle = 0,
        Downloading = 10,
        DownloadComplete = 20,
        Canceled = 30,
        Waiting = 40
    }
}
