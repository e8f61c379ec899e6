/*
 * Transform handling on move: FollowParent, Origin or DoNothing.
 */
namespace Unity.Linq {
    public enum TransformMoveType {
        FollowParent = 0,
        Origin,
        DoNothing,
    }

}
