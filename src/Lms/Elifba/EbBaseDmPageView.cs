/*
 * When the show transition ends, marks the page active and fades its header in. It then calls
 * ShowRewardedAd with OnPageReady as the callback if the model sets showAdFlag and no ad has been
 * shown yet; otherwise it calls OnPageReady directly.
 */
using System;


namespace Lms.Elifba
{
    public abstract class EbBaseDmPageView<T> : EbBasePageView where T : EbPageBaseModel
    {


        /// <summary>
        /// Null when pageModel is not a T.
        /// </summary>
        public T model { get => pageModel as T; }

        public override void DidShowTranSitionEnd()
        {
            base.DidShowTranSitionEnd();

            isActivePage = true;
            pageMoveTweenActive = false;

            if (headerSection)
            {
                headerSection.DidShowTranSitionEnd();
            }

            if(this.pageModel.showAdFlag && !this.pageModel.adShownOnce)
            {
                // Set before the call, so any later showing of this page goes straight to
                // OnPageReady.
                this.pageModel.adShownOnce = true;
                Singleton<Assets.Scripts.Mdl.CaltaRex.CalvaRex>.Instance.ShowRewardedAd(new System.Action(OnPageReady));
            } else
            {
                OnPageReady();
            }
        }






        protected abstract void OnPageReady();



    }

}
