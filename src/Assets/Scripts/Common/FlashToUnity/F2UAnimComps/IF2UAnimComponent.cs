namespace Assets.Scripts.Common.FlashToUnity.F2UAnimComps
{
    /// <summary>
    /// Marks a component that works together with an F2UAnimator.
    /// </summary>
    public interface IF2UAnimComponent
    {
    }
}
