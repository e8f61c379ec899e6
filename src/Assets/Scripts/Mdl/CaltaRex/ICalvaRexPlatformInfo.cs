/*
 * Per-platform ad configuration: an app id plus live and test ad unit ids for interstitial, reward
 * and banner.
 */
namespace Assets.Scripts.Mdl.CaltaRex {
    public interface ICalvaRexPlatformInfo
    {
        string AppId { get; }

        string AdIdInterstitial { get; }
        string AdIdReward { get; }
        string AdIdBanner { get; }

        string TestAdIdInterstitial { get; }
        string TestAdIdReward { get; }
        string TestAdBanner { get; }
    }
}
