/*
 * Base mediator for ad types, which subclasses extend through the virtual ad-event handlers. It
 * tracks whether an ad is showing and holds a one-shot completion callback. When an ad closes, the
 * base resets isShowing, runs that callback and then requests the next ad.
 */
using System;
using Assets.Scripts.Mdl.CaltaRex;
using UnityEngine;

public class AdMedBase : PureMVC.Patterns.Mediator {
    protected bool isShowing;
    protected Action onCompleteShowAd;
    protected MonoBehaviour mono;
    protected CalvaRexDm dm;

    public virtual void RequestAd() {

    }

    public override void OnRegister() {
    }

    protected virtual void OnAdOpening(object sender, EventArgs e) {
        isShowing = true;
        Debug.Log("calvarex :  rewarded ad opening ");
    }

    protected virtual void OnAdLoaded(object sender, EventArgs e) {
        Debug.Log("calvarex :  rewarded ad loaded ");
    }

    protected virtual void OnAdClosed(object sender, EventArgs e) {
        Debug.Log("calvarex :  rewarded ad closed ");
        isShowing = false;
        // The callback runs before RequestAd, so the caller continues before a new load is queued.
        CallGoOnAction();
        this.RequestAd();
    }

    public virtual void ShowAd(Action onComplete) {
    }

    /// <summary>
    /// The field is cleared before the call, so each stored callback runs at most once. A callback
    /// that stores a new one is not wiped afterward.
    /// </summary>
    protected void CallGoOnAction() {
        if (this.onCompleteShowAd != null) {
            var _onCompleteShowAd = this.onCompleteShowAd;
            this.onCompleteShowAd = null;
            _onCompleteShowAd();
        }
    }

    public virtual void InitAdMedBase(CalvaRexDm dm) {
        this.dm = dm;
    }

    public virtual void InitAdMedBase() {
        this.ShowAd(() => {

        });
    }
}
