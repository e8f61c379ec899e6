/*
 * Page flip direction: right to left by default, or left to right.
 */
namespace Assets.Scripts.Mdl.Lms.Kutuphane {
    public enum FlipMode{
        RightToLeft, LeftToRight
    }
}
