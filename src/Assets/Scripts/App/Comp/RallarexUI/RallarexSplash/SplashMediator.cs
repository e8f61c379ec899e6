/*
 * Mediator that creates splash canvases from the splashmed prefab. It forwards show, hide and
 * progress calls to the current view, and skips each call when no view exists.
 */
using Assets.Scripts.Common.FenbetoMvc;
using System;
using UnityEngine;

namespace Assets.Scripts.App.Comp.RallarexUI.RallarexSplash
{
    public class SplashMediator : PrefabMediator<RallarexSplashCanvas>
    {

        public SplashMediator() : base("splashmed")
        {
        }
        public override bool IsSingle => false;

        public override bool LazyLoad => false;

        public void ShowSplash(Func<bool> initialCompleteActionRef, bool animate)
        {
            // An existing view still in the Showing state is kept and the call returns, so the new
            // callback is not used. In any other state the reference is dropped, without
            // destroying the old view, and a new view is created.
            if (view)
            {
                Debug.Log("onceki splash destroy edilmemiş : " + view.currState.ToString());
                if (view.currState == RallarexSplashCanvas.SplashState.Showing || view.currState == RallarexSplashCanvas.SplashState.Showing)
                {//splashin gostermeden silinmesini engelliyoruz
                    return;
                }
                view = null;
            }
            CreateViewFromPrefab();
            view.Show(initialCompleteActionRef, animate);
        }
        public void HideSplash()
        {
            if (view != null)
            {
                view.Hide();
            }

        }
        public void ShowProgressView(Boolean showTitle = false)
        {
            if (view)
            {
                view.ShowProgressView(showTitle);
            }
        }

        public void HideProgressView(Boolean animate)
        {
            if (view)
            {
                view.HideProgressView(animate);
            }
        }

        public void ProgressTo(Single progress)
        {
            if (view)
            {
                // Progress is clamped to 0..1 and used as the image's x scale. For example, 0.25
                // shows a quarter-wide bar and 1.4 becomes 1.
                progress = Mathf.Clamp(progress, 0f, 1f);
                view.progressImage.transform.localScale = new Vector3(progress, 1, 1);
            }
        }

        public void SetText(String v)
        {
        }
        public override void DestroyView(bool delay = true)
        {
            base.DestroyView(delay);
        }
    }
}
