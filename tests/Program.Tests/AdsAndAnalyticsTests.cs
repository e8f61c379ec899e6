using Assets.Scripts.Common.Belnovio;
using Assets.Scripts.Mdl.CaltaRex;
using Xunit;

public class AdsAndAnalyticsTests
{
    [Fact]
    public void AnAdRequestRunsItsActionAtOnceWhereTheBuildHasNoAds()
    {
        SettingsHost.StartApp();

        // The startup initialised the ads singleton; this build does not support ads, so the action runs at once.
        var ads = Singleton<CalvaRex>.Instance;
        Assert.False(ads.isSupported);
        var ran = 0;
        ads.ShowRewardOrInterstitalAd(() => ran++);
        ads.ShowRewardedAd(() => ran++);
        Assert.Equal(2, ran);
        Assert.False(ads.isShowing);
    }
}
