/*
 * Video state; Idle is -1, which makes Preparing the zero default.
 */
namespace Assets.Scripts.Mdl.Media.Video.VideoDm {
    public enum MimetoVideoState{
        Idle=-1,
        Preparing,
        Playing,
        Paused,
        Seeking,
        Destroyed
    }
}
