using System.Collections.Generic;

namespace DigitalRubyShared
{
    /// <summary>
    /// State updated with the list of touches that caused the update
    /// </summary>
    public delegate void GestureRecognizerUpdated(GestureRecognizer gesture, ICollection<GestureTouch> touches);
}
