/*
 * An F2UAnimator subtype that adds no members of its own.
 */
namespace Assets.Scripts.Common.FlashToUnity
{
    public class F2UCanvasAnimator : F2UAnimator
    {
    }
}
