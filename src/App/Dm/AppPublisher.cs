/*
 * Publishers of the app; Cyvirio is the only value defined.
 */
namespace App.Dm
{
    public enum AppPublisher
    {
        Cyvirio
    }
}
