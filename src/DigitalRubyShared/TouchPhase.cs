namespace DigitalRubyShared
{
    /// <summary>
    /// Identifies touch state
    /// </summary>
    public enum TouchPhase
    {
        /// <summary>
        /// Unknown is 0, so an unset phase reads as Unknown; Stationary precedes Moved.
        /// </summary>
        Unknown,
        Began,
        Stationary,
        Moved,
        Ended,
        Cancelled
    }
}
