namespace DigitalRubyShared
{
    /// <summary>
    /// State updated with no detail on what touches were updated
    /// </summary>
    public delegate void GestureRecognizerStateUpdatedDelegate(GestureRecognizer gesture);
}
