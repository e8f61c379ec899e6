/*
 * Swipe direction filter: one of four directions, or Any.
 */
namespace DigitalRubyShared
{
    public enum SwipeGestureRecognizerDirection
    {
        Left,
        Right,
        Down,
        Up,
        Any
    }
}
