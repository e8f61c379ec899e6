namespace App.EvneMex.ResDownloader
{
    public enum PostBundleState
    {
        // Not started yet; the callers name this state in three ways.
        Idle,
        NotInitiated = Idle,
        Uninitialized = Idle,
        BundleIsReady = Idle,
        Downloading,
        Ready,
        DownloadAborted
    }
}
