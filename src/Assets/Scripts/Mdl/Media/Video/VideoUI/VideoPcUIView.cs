/*
 * Desktop video overlay. It shows and hides by fading a CanvasGroup and switching its raycast
 * blocking. A size button toggles between full and regional layouts through MimetoPcSceneHelper.
 * Regional mode turns auto-hide off so the controls stay up, and full mode turns it back on.
 */
using Assets.Scripts.Common.Utils;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Mdl.Media.Video.VideoUI
{
    public class VideoPcUIView : VideoBaseUIView
    {
        public bool isFullMode;
        public Sprite fullSizeIcon;
        public Sprite regionSizeIcon;
        public Button sizeChangeBtn;

        public MimetoPcSceneHelper pcHelper;

        public Image bgImage;
        public CanvasGroup canvasGroup;

        public Slider volumeSlider;
        void Awake()
        {
            BaseAwake();
        }

        void Start()
        {
            BaseStart();
            sizeChangeBtn.onClick.AddListener(SizeChangeAction);
        }

        /// <summary>
        /// isFullMode starts from its serialized value; each click flips it and applies the
        /// matching layout.
        /// </summary>
        void SizeChangeAction()
        {
            isFullMode = !isFullMode;
            if (isFullMode)
            {
                FullModeAction();
            }
            else
            {
                RegionalModeAction();
            }
        }

        void RegionalModeAction()
        {
            sizeChangeBtn.image.sprite = fullSizeIcon;
            pcHelper.RegionModeAction();
            bgImage.DOFade(1, 0, 1);
            // Cleared before ShowView, so ShowView starts no countdown.
            allowAutoHide = false;
            ShowView();
        }

        void FullModeAction()
        {
            sizeChangeBtn.image.sprite = regionSizeIcon;
            pcHelper.FullModeAction();
            bgImage.DOFade(0, 1, 1);
            allowAutoHide = true;
            ShowView();
        }

        public override void ShowView(bool showNavButtons = true)
        {
            base.ShowView(showNavButtons);
            frontCoverLayer.gameObject.SetActive(false);
            // Raycast blocking follows visibility, so hidden controls don't take clicks.
            canvasGroup.blocksRaycasts = true;
            canvasGroup.DOFade(1, 1);
            if (allowAutoHide)
            {
                StartDelayedHideAction(WAIT_DURATION);
            }
        }

        public override void HideView()
        {
            base.HideView();
            if (viewVisible && lockHide)
            {
                return;
            }
            // Clicks are cut off at once while the fade runs for one second.
            canvasGroup.blocksRaycasts = false;
            canvasGroup.DOFade(0, 1);
        }
    }
}
