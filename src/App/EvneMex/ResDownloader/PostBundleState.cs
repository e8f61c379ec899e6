namespace App.EvneMex.ResDownloader
{
    public enum PostBundleState
    {
        Idle,
        NotInitiated,
        Uninitialized,
        Downloading,
        Ready,
        BundleIsReady,
        DownloadAborted
    }
}
