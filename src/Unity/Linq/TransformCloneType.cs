/*
 * Transform handling on clone: KeepOriginal, FollowParent, Origin or DoNothing.
 */
namespace Unity.Linq {
    public enum TransformCloneType
    {
        KeepOriginal = 0,
        FollowParent,
        Origin,
        DoNothing,
    }
}
