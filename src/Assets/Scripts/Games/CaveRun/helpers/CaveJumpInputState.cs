namespace Assets.Scripts.Games.CaveRun.helpers {
    /// <summary>
    /// Progress is declared after End, so its value is 2, not 1.
    /// </summary>
    public enum CaveJumpInputState {
        Start, // Helper will beigin calculating the jump after get start signal
        End,   // Helper will calculate the jump after get end signal
        Progress
    }
}
