/*
 * Phases of the RVC check: idle, version check, XML download, comparison, update started.
 */
namespace App.EvneMex.Helpers
{
    public enum RVCState
    {
        Idle,
        VersionChecking,
        XmlDownloading,
        XmlComparing,
        UpdateStarted
    }
}
