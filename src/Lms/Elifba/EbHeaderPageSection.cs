/*
 * Fades a header section in and out with its page's transitions by tweening the CanvasGroup alpha
 * with DOTween. Each fade first kills an earlier fade that is still playing. Kill does not fire
 * OnComplete, so a fade-out's deactivation cannot land after a fade-in has begun. The object must
 * carry a CanvasGroup.
 */
using DG.Tweening;
using UnityEngine;

namespace Lms.Elifba
{
    public class EbHeaderPageSection : MonoBehaviour
    {

        /// <summary>
        /// Set by EbNavUI.CreateSection. EbNavUI.GetSection finds sections by this reference.
        /// </summary>
        public EbPageBaseModel targetModel;
        public EbPageType pageType;


        private CanvasGroup canvasGroup;

        Tweener toggleTween;

        void Start()
        {

            canvasGroup = GetComponent<CanvasGroup>();

        }

        public void DidShowTranSitionEnd()
        {
            // Activated before fading in, because a finished fade-out leaves the object inactive.
            gameObject.SetActive(true);
            if (toggleTween != null)
            {
                if (toggleTween.IsActive() && toggleTween.IsPlaying())
                {
                    toggleTween.Kill();
                }
            }

            // canvasGroup is fetched here if Start has not run yet; the object needs a CanvasGroup.
            if (canvasGroup == null)
            {
                canvasGroup = GetComponent<CanvasGroup>();
            }
            toggleTween = canvasGroup.DOFade(1.0f, 1.0f).OnComplete(() =>
            {

            });
        }

        public void WillShowTransitionBegin()
        {

        }

        public void DidHideTranSitionEnd()
        {
            if (toggleTween != null)
            {
                if (toggleTween.IsActive() && toggleTween.IsPlaying())
                {
                    toggleTween.Kill();
                }
            }

            if (canvasGroup == null)
            {
                canvasGroup = GetComponent<CanvasGroup>();
            }
            // Fades to zero over one second and only then deactivates, so the section stays
            // visible while it fades.
            toggleTween = canvasGroup.DOFade(0.0f, 1.0f).OnComplete(() =>
            {
                gameObject.SetActive(false);
            });
        }

        public void WillHideTransitionBegin()
        {

        }


        private void OnDestroy()
        {
            targetModel = null;
            toggleTween = null;
        }

    }

}
