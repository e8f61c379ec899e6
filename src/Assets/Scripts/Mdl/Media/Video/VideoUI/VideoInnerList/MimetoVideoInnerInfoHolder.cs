/*
 * Drives the video info panel. It shows the video and category titles from the content's parent
 * groups, expands or collapses a detail area with a one-second height tween, and keeps the repeat
 * and autoplay toggles mutually exclusive in the app cookie. Start takes the initial open state
 * from the detail area's active flag and wires all listeners.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using App.EvneMex;
using Lms.Dm;
using App.Dm;

namespace Assets.Scripts.Mdl.Media.Video.VideoUI.VideoInnerList
{
    public class MimetoVideoInnerInfoHolder : MonoBehaviour
    {
        public Text videoNameLabel;
        public Text videoCatLabel;

        public Button toggleDetailBtn;
        bool detailOpen;
        public RectTransform detailRect;
        Tweener tween;

        public Toggle repeatToggle;
        public Toggle playListToggle;



        /// <summary>
        /// The title comes from the content's parent group, and the category from that group's own
        /// parent.
        /// </summary>
        public void UpdateViewFields(LmsContentNode lmsContent)
        {
            SceneGroupDm sceneDm = lmsContent.parent.groupDm;
            videoNameLabel.text = sceneDm.title;
            SceneGroupDm catDm = sceneDm.parent;
            videoCatLabel.text = catDm.title;
        }

        private void Start()
        {
            // detailOpen starts false and is only set true here, so an inactive detail area begins
            // closed.
            if (this.detailRect.gameObject.activeSelf)
            {
                detailOpen = true;
            }
            Text btnLable = toggleDetailBtn.GetComponentInChildren<Text>();

            if (detailOpen)
            {
                btnLable.text = "\uF0D7";
            }
            else
            {
                btnLable.text = "\uF0D8";
            }
            toggleDetailBtn.onClick.AddListener(ToggleDetailAction);

            repeatToggle.onValueChanged.AddListener(RepeatModeChanged);
            playListToggle.onValueChanged.AddListener(PlayOnListModeChanged);
        }

        /// <summary>
        /// Turning repeat on clears autoplay; setting the other toggle's isOn fires
        /// PlayOnListModeChanged with false, which only writes false back.
        /// </summary>
        void RepeatModeChanged(bool val)
        {
            CookieHelper.appCookie.repeatSingleVideo = val;
            if (val && CookieHelper.appCookie.autoPlayVideo)
            {
                playListToggle.isOn = false;
                CookieHelper.appCookie.autoPlayVideo = false;
            }
        }

        void PlayOnListModeChanged(bool val)
        {
            CookieHelper.appCookie.autoPlayVideo = val;
            if (val && CookieHelper.appCookie.repeatSingleVideo)
            {
                repeatToggle.isOn = false;
                CookieHelper.appCookie.repeatSingleVideo = false;
            }
        }


        void ToggleDetailAction()
        {
            // Clicks during a running tween are ignored, so the height is not added or subtracted
            // again from a mid-tween size.
            if (tween != null && tween.IsPlaying())
            {
                return;
            }

            RectTransform rr = this.transform as RectTransform;
            Text btLabel = toggleDetailBtn.GetComponentInChildren<Text>();
            if (detailOpen) //kapat
            {
                detailOpen = false;
                btLabel.text = "\uF0D8";
                Vector2 sz = rr.sizeDelta;
                // Example: a 300-high panel with a 120-high detail area tweens to 180.
                sz.y = sz.y - detailRect.rect.height;
                tween = DOTweenModuleUI.DOSizeDelta(rr, sz, 1);

            }
            else
            {
                detailOpen = true;
                btLabel.text = "\uF0D7";
                Vector2 sz = rr.sizeDelta;
                sz.y = sz.y + detailRect.rect.height;
                tween = DOTweenModuleUI.DOSizeDelta(rr, sz, 1);

            }
            // Marks the layout once at click time, while the tween keeps changing the size
            // afterwards.
            LayoutRebuilder.MarkLayoutForRebuild(rr);
        }

    }
}
