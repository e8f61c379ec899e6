/*
 * Page content hooks for view setup and for starting the show and hide tweens.
 */
using UnityEngine;

namespace Assets.Scripts.Mdl.PrayerTimes.Views.NvRegionViews.Core {
    public interface INvPageContent
    {
        void initView();

        void showTweenStart();
        void hideTweenStart();
    }
}
