namespace DigitalRubyShared
{
    /// <summary>
    /// How the swipe gesture should end
    /// </summary>
    public enum SwipeGestureRecognizerEndMode
    {
        /// <summary>
        /// End the gesture immediately once a swipe is detected.
        /// </summary>
        EndImmediately,

        /// <summary>
        /// Continously call the handler function in Executing state, ending only when the touches end.
        /// </summary>
        EndContinusously,

        /// <summary>
        /// Same as EndImmediately but instead of going straight to Ended state, go to Executing state until touches end, then go to Ended state.
        /// </summary>
        EndWhenTouchEnds
    }
}
