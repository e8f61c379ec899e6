/*
 * Media source reply: Success is 100, while failures take 21 through 25.
 */
namespace Assets.Scripts.Mdl.Media.Video.VideoDm.MediaSourceDm {
    public enum MediaSourceResponseState {
        Success = 100,
        Blocked = 21,
        NotFound = 22,
        Busy = 23,
        Removed = 24,
        InternalError = 25
    }
}
