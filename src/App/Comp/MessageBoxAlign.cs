/*
 * Screen positions a message box can be aligned to, plus None.
 */
namespace App.Comp
{
    public enum MessageBoxAlign
    {
        None,
        MiddleCenter,
        TopLeft,
        MiddleLeft,
        BottomLeft,
        TopRight,
        MiddleRight,
        BottomRight
    }
}
