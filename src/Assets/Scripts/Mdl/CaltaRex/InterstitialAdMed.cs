using System;
using UnityEngine;

namespace Assets.Scripts.Mdl.CaltaRex {
    /// <summary>
    /// Interstitial ad mediator. It keeps the base open and close flow and also treats leaving the
    /// application as an ad ending.
    /// </summary>
    public class InterstitialAdMed : AdMedBase {
        

        public override void InitAdMedBase(CalvaRexDm dm) {
            base.InitAdMedBase(dm);
        }
        

        public override void RequestAd() {
        }

        /// <summary>
        /// Leaving the application clears isShowing and runs the stored callback like a close, but
        /// it does not request a new ad.
        /// </summary>
        private void OnAdLeavingApplication(object sender, EventArgs e) {
            Debug.Log("calvarex :  intersitita ad leaving application ");
            isShowing = false;
            CallGoOnAction();
        }

        public override void ShowAd(Action onComplete) {
        }
        /// <summary>
        /// The callback runs before the next request, so the caller resumes first.
        /// </summary>
        protected override void OnAdClosed(object sender, EventArgs e) {
            Debug.Log("calvarex :  intersitital ad close ");
            isShowing = false;
            CallGoOnAction();
            RequestAd();

        }

        protected override void OnAdLoaded(object sender, EventArgs e) {
            Debug.Log("calvarex :  intersitita ad Loaded ");
        }

        protected override void OnAdOpening(object sender, EventArgs e) {
            isShowing = true;
            Debug.Log("calvarex :  intersitita ad Opening ");
        }
    }
}
