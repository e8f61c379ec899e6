/*
 * Singleton entry point for showing ads. Init runs once and marks ads unsupported on the Windows
 * player or when RallarexPreInitializer.UzTargetted is set. Otherwise it builds the shared
 * CalvaRexDm, creates the interstitial and rewarded mediators as child components, hands each one
 * the data model and requests one ad of each kind. The Show methods skip the ad and call
 * onComplete at once when PaymentDm.hasReceip is set or ads are unsupported.
 */
using Assets.Scripts.Common.Extensions.GameObjectExt;
using Assets.Scripts.Common.Belnovio;
using Assets.Scripts.Mdl.IAP;
using UnityEngine;

namespace Assets.Scripts.Mdl.CaltaRex
{
    public class CalvaRex : Singleton<CalvaRex>
    {
        public CalvaRexDm adDm;
        private bool initBefore;

        private RewardedAdMed rewardedMed;
        private InterstitialAdMed interstitialMed;
        public bool isSupported = true;

        public void Init()
        {
            // Repeated calls return here, so the child components are created only once.
            if (initBefore)
            {
                return;
            }

            initBefore = true;
            if (Application.platform == RuntimePlatform.WindowsPlayer)
            {
                // Returning early leaves adDm and both mediators null; isShowing and the Show
                // methods check isSupported before touching them.
                isSupported = false;
                return;
            }

            if (RallarexPreInitializer.UzTargetted)
            {
                isSupported = false;
                return;
            }
			
            adDm = new CalvaRexDm();
            adDm.InitCalvaRexDm();
            interstitialMed = this.gameObject.AddComponentAsChild<InterstitialAdMed>("interstitial_comp");
            rewardedMed = this.gameObject.AddComponentAsChild<RewardedAdMed>("rewarded_comp");
            // Each mediator receives adDm before its first RequestAd call.
            interstitialMed.InitAdMedBase(adDm);
            rewardedMed.InitAdMedBase(adDm);
            RequestInterstitial();
            RequestRewarded();
        }

        public bool isShowing
        {
            get
            {
                if (!isSupported)
                {
                    return false;
                }

                // True while either mediator reports an ad on screen.
                return interstitialMed.isShowing || rewardedMed.isShowing;
            }
        }
		
        private void RequestInterstitial()
        {
            interstitialMed.RequestAd();
        }

        private void RequestRewarded()
        {
            rewardedMed.RequestAd();
        }

        //ortak
        public void ShowRewardOrInterstitalAd(System.Action onComplete)
        {
            // Picks one of the two kinds with the chance RandomUtil.NextBool gives; onComplete is
            // passed to whichever kind is chosen.
            if (RandomUtil.NextBool())
            {
                ShowRewardedAd(onComplete);
                
            }
            else
            {
                ShowInterstitalAd(onComplete);
            }
        }

        public void ShowRewardedAd(System.Action onComplete)
        {
            if (PaymentDm.hasReceip|| !isSupported)
            {
                // Invoked synchronously, so the caller carries on as if an ad had already closed.
                onComplete?.Invoke();
            }
            else
            {
                rewardedMed.ShowAd(onComplete);
            }
        }

        public void ShowInterstitalAd(System.Action onComplete)
        {
            if (PaymentDm.hasReceip || !isSupported)
            {
                onComplete?.Invoke();
            }
            else
            {
                interstitialMed.ShowAd(onComplete);
            }
        }
    }
}
