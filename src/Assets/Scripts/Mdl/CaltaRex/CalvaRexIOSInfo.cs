/*
 * Fixed iOS ad identifiers for ICalvaRexPlatformInfo. The Test-prefixed members are the ones a
 * CalvaRexDm picks when isTesting is set. The banner properties are not read by CalvaRexDm's
 * getters.
 */
namespace Assets.Scripts.Mdl.CaltaRex {
    public class CalvaRexIOSInfo : ICalvaRexPlatformInfo {
        public string AppId { get => "YOUR_ADMOB_IOS_APP_ID"; }
        public string AdIdInterstitial { get => "YOUR_ADMOB_IOS_INTERSTITIAL_AD_UNIT_ID"; }
        public string AdIdReward { get => "YOUR_ADMOB_IOS_REWARDED_AD_UNIT_ID"; }
        public string TestAdIdInterstitial { get => "ca-app-pub-3940256099942544/4411468910"; }
        public string TestAdIdReward { get => "ca-app-pub-3940256099942544/1712485313"; }

        public string AdIdBanner { get => "YOUR_ADMOB_IOS_BANNER_AD_UNIT_ID"; }
        public string TestAdBanner { get => "ca-app-pub-3940256099942544/2934735716"; }
    }
}
