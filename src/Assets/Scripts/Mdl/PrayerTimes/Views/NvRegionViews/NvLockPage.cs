using Assets.Scripts.Mdl.PrayerTimes.Views.NvRegionViews.Core;

namespace Assets.Scripts.Mdl.PrayerTimes.Views.NvRegionViews
{
    /// <summary>
    /// Page with no logic of its own; it only takes part in page navigation.
    /// </summary>
    public class NvLockPage : NvBasePageContent
    {
    }
}
