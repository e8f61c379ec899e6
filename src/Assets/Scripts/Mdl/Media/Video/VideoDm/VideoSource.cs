/*
 * Where a video comes from: Youtube, local disc or remote server.
 */
namespace Assets.Scripts.Mdl.Media.Video.VideoDm {
    public enum VideoSource
    {
        Youtube,
        LocalDisc,
        RemoteServer
    }
}
