/*
 * Gesture states as single-bit flags, 1 to 32, which allows bitwise masks of several states.
 */
namespace DigitalRubyShared
{
    /// <summary>
    /// Gesture recognizer states
    /// </summary>
    public enum GestureRecognizerState
    {
        Possible = 1 << 0,

        Began = 1 << 1,

        Executing = 1 << 2,

        Ended = 1 << 3,

        EndPending = 1 << 4,

        Failed = 1 << 5
    }
}
