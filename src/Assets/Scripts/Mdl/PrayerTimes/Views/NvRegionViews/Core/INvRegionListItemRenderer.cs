namespace Assets.Scripts.Mdl.PrayerTimes.Views.NvRegionViews.Core
{
    /// <summary>
    /// Marks a row of a region list.
    /// </summary>
    public interface INvRegionListItemRenderer
    {
    }
}
