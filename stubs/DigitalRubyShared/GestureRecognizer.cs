// Stand-in for DigitalRubyShared.GestureRecognizer and GestureTouch (Fingers gestures asset): the types the project's
// gesture delegates name; no gestures are recognized.
namespace DigitalRubyShared
{
    public class GestureRecognizer
    {
    }

    public struct GestureTouch
    {
    }
}
