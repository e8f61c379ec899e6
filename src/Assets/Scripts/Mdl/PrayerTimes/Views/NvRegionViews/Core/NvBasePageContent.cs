/*
 * Gives region pages a shared MonoBehaviour base whose tween hooks do nothing and whose back-page
 * lookup returns null unless a subclass overrides it.
 */
using UnityEngine;

namespace Assets.Scripts.Mdl.PrayerTimes.Views.NvRegionViews.Core
{
    public class NvBasePageContent : MonoBehaviour, INvPageContent
    {
        public void initView()
        {
        }

        public virtual void hideTweenStart()
        {
        }

        public virtual void showTweenStart()
        {
        }

        public virtual string GetBackPageName()
        {
            return null;
        }
    }
}
