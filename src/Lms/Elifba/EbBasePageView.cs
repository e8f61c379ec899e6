/*
 * Base MonoBehaviour for a lesson page. The page manager calls the four transition hooks as pages
 * slide in and out, and each hook updates the page's state and forwards the call to an optional
 * header section. InitPageView must run before any hook, because subclasses read pageModel there.
 */
using System;
using UnityEngine;

namespace Lms.Elifba
{
    public class EbBasePageView : MonoBehaviour, IEbPageView
    {
        /// <summary>
        /// True from the start of a show or hide transition until its end hook runs.
        /// </summary>
        protected bool pageMoveTweenActive = false;
        public Action<EbBasePageView> onPageActivityCompleted;

        [HideInInspector]
        public bool isActivePage = false;
        public EbPageBaseModel pageModel;

        [HideInInspector]
        public RectTransform rectTr;


        protected EbHeaderPageSection headerSection;
        /// <summary>
        /// Called by the page manager right after the view is loaded. It caches the RectTransform
        /// that layout positions.
        /// </summary>
        public virtual void InitPageView(EbPageBaseModel model)
        {
            isActivePage = false;
            rectTr = transform as RectTransform;
            pageModel = model;
        }

        protected virtual void Awake()
        {

            Debug.Log(name + " awake oldu");
        }
        protected virtual void Start()
        {
            Debug.Log(name + " start oldu");
        }

        #region IPageView Interface

        public virtual void WillHideTransitionBegin()
        {
            pageMoveTweenActive = true;
            if(headerSection) {
                headerSection.WillHideTransitionBegin();
            }
        }


        public virtual void DidHideTranSitionEnd()
        {
            isActivePage = false;
            gameObject.SetActive(false);
            pageMoveTweenActive = false;

            if (headerSection)
            {
                headerSection.DidHideTranSitionEnd();
            }
        }


        public virtual void WillShowTransitionBegin()
        {
            // Activated before the slide starts, so the incoming page is visible while it moves
            // into view.
            gameObject.SetActive(true);

            pageMoveTweenActive = true;
            if (headerSection)
            {
                headerSection.WillShowTransitionBegin();
            }

        }

        public virtual void DidShowTranSitionEnd()
        {
        }
        #endregion

        /// <summary>
        /// Pages call this when their activity is done. The page manager's handler then advances to
        /// the next page or ends the lesson.
        /// </summary>
        public virtual void ActivityCompletedAction()
        {
            if (onPageActivityCompleted != null)
            {
                onPageActivityCompleted(this);
            }
        }

        /// <summary>
        /// Optional. Every hook checks for null, so a page without a header section still works.
        /// </summary>
        public virtual void RegisterHeaderSection(EbHeaderPageSection headerSection)
        {
            this.headerSection = headerSection;
        }

    }

}
