/*
 * Holds the ad platform identifiers and returns either the test or the production ad unit ids
 * depending on isTesting. InitCalvaRexDm must run before either getter, because platformInfo stays
 * null until then. It always installs the Android info.
 */
using UnityEngine;

namespace Assets.Scripts.Mdl.CaltaRex { 
    public class CalvaRexDm {
        public bool isTesting;

        private ICalvaRexPlatformInfo platformInfo;
        
        public void InitCalvaRexDm() {
            this.platformInfo = new CalvaRexAndroidInfo();
            var AppId = this.platformInfo.AppId;
        }

        /// <summary>
        /// For example, with isTesting true this returns TestAdIdReward; otherwise it returns
        /// AdIdReward. The interstitial getter below follows the same rule.
        /// </summary>
        public string GetRewardAdId()
        {
            string ret = "";
            if (this.isTesting)
            {
                ret = this.platformInfo.TestAdIdReward;
            }
            else
            {
                ret = this.platformInfo.AdIdReward;
            }
            return ret;
        }

        public string GetInterstitialAdId() {
            string ret = "";
            if (this.isTesting) {
                ret = this.platformInfo.TestAdIdInterstitial;
            }
            else {
                ret = this.platformInfo.AdIdInterstitial;
            }
            return ret;
        }
    }
}
