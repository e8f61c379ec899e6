using System;
using UnityEngine;

namespace Assets.Scripts.Mdl.CaltaRex {
    /// <summary>
    /// Rewarded ad mediator. Its overrides repeat the base flow of marking the ad as showing,
    /// clearing it on close, running the stored callback and requesting the next ad.
    /// </summary>
    public class RewardedAdMed : AdMedBase {
        
        public override void InitAdMedBase(CalvaRexDm dm) {
            base.InitAdMedBase(dm);
        }

        public override void RequestAd() {
        }

        private void OnUserEarnedReward(object sender, EventArgs de) {
        }

        public override void ShowAd(Action onComplete) {
        }

        /// <summary>
        /// Clearing isShowing before the callback lets the callback see the ad as finished.
        /// </summary>
        protected override void OnAdClosed(object sender, EventArgs e) {
            Debug.Log("calvarex :  rewarded ad closed ");
            isShowing = false;
            CallGoOnAction();
            this.RequestAd();
        }

        protected override void OnAdLoaded(object sender, EventArgs e) {
            Debug.Log("calvarex :  rewarded ad loaded ");
        }

        protected override void OnAdOpening(object sender, EventArgs e) {
            Debug.Log("calvarex :  rewarded ad opening ");
            isShowing = true;
        }
    }

}
