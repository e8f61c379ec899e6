/*
 * Base for ad mediator components: subclasses load and show ads and handle the open, load and
 * close events, while the base runs the stored continuation later. CallGoOnAction only raises
 * adCloseFlag. The next Update clears the flag and starts a coroutine, which waits for the end of
 * the frame, invokes goOnAction once and then drops it.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Assets.Scripts.Mdl.CaltaRex
{
    public abstract class AdMedBase : MonoBehaviour
    {
        public bool adCloseFlag;
        protected CalvaRexDm dm;
        protected Action goOnAction;
		
        public bool isShowing { get; protected set; }                             // value indicating if an ad has been shown

        public virtual void InitAdMedBase(CalvaRexDm dm)
        {
            this.dm = dm;
            this.isShowing = false;
        }

        public abstract void RequestAd();
        protected abstract void OnAdOpening(object sender, EventArgs e);
        protected abstract void OnAdLoaded(object sender, EventArgs e);
        protected abstract void OnAdClosed(object sender, EventArgs e);
        public abstract void ShowAd(Action onComplete = null);
		
        void Update()
        {
            if (adCloseFlag)
            {
                // The flag is cleared before the coroutine starts, so each raise starts exactly
                // one coroutine.
                adCloseFlag = false;
                StartCoroutine(CallGoOnCoroutine());
            }
        }

        protected void CallGoOnAction()
        {
            adCloseFlag = true;
        }

        protected IEnumerator CallGoOnCoroutine()
        {
            yield return new WaitForEndOfFrame();
            goOnAction?.Invoke();
            // Clearing it makes the continuation one-shot: a later flag raised without a new
            // action set invokes nothing.
            goOnAction = null;
        }
    }
}
