/*
 * Runs the bundle download panel, which moves between three visibility states with DOTween. Start
 * hooks up the toggle and cancel button, then snaps the panel closed without a tween. Turning the
 * toggle on calls Show and turning it off calls SemiHide. Cancel passes on to
 * CollectiveBundleDownloader.instance. visibleState records the state last requested and changes
 * at once, before any tween has finished. ProgressTo drives the fill image.
 */
using App.EvneMex;
using Assets.Scripts.App.Comp.RallarexUI.RallarexWindows.WindowsCore;
using Assets.Scripts.App.Comp.AlcUI.UIButtons;
using Assets.Scripts.App.Comp.SceneComp;
using Assets.Scripts.Mdl.Lms.LmsDownload.CollectiveBundleDownload;
using Assets.Scripts.Mdl.SettingsWindow;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Mdl.Lms.LmsDownload
{
    public class BundleDownloadControlPanel : MonoBehaviour, IRallarexWindow, IViewNode
    {
        public BDDownItemsSubPanel subPanelView;
        public Image progressImg;
        public ToggleButton showHidetoggleBtn;
        public RectTransform panelRect;
        public CanvasGroup bgCanvasGroup;
        public CanvasGroup mainCanvasGroup;
        public Text statuText;
        public Text sizeText;
        public Button cancelButton;

        public VisibleState visibleState { get; private set; }

        /// <summary>
        /// True for both Visible and SemiVisible, so a semi-hidden panel still counts as open.
        /// </summary>
        public bool IsOpen
        {
            get { return visibleState != VisibleState.Invisible; }
        }

        public void SemiHide()
        {
            gameObject.SetActive(true);
            visibleState = VisibleState.SemiVisible;
            mainCanvasGroup.alpha = 1;
            var seq = DOTween.Sequence();
            // The panel moves to 16 units short of the closed position that Hide uses, which is
            // the panel height. The sequence runs one step after the other: a 1 second slide, then
            // a 0.5 second fade of the background to 0.3.
            seq.Append(panelRect.DOAnchorPosY(panelRect.rect.height - 16, 1));
            seq.Append(bgCanvasGroup.DOFade(0.3f, 0.5f));

            // Keeps the toggle's look matched to the semi-hidden state.
            showHidetoggleBtn.SetState(false);
        }

        public void Hide(bool useTween = true)
        {
            visibleState = VisibleState.Invisible;
            // The closed position is the panel's own height on the anchored Y axis.
            var closeYPos = panelRect.rect.height;

            if (useTween)
            {
                mainCanvasGroup.DOFade(0, 0.5f);
                // The object is deactivated only when the slide completes, although visibleState
                // is already Invisible.
                panelRect.DOAnchorPosY(closeYPos, 0.5f).OnComplete(() => gameObject.SetActive(false));
            }
            else
            {
                // Without a tween the alpha, position and active flag are all set at once.
                mainCanvasGroup.alpha = 0;
                var pos = panelRect.anchoredPosition;
                pos.y =closeYPos;
                panelRect.anchoredPosition = pos;
                gameObject.SetActive(false);
            }
        }

        public void EmphasizeView()
        {
            Show(true);
        }

        public void Show(bool useTween = true)
        {
            gameObject.SetActive(true);
            // The previous state decides which canvas group fades back in below.
            var oldState = visibleState;
            visibleState = VisibleState.Visible;
            if (useTween)
            {
                // An anchored Y of 8 is the open position, reached over one second.
                panelRect.DOAnchorPosY(8, 1);
                // Coming from Invisible, the main group is at alpha 0, so it fades in while the
                // background snaps to 1. Coming from SemiVisible, the main group is already 1
                // (SemiHide set it) and the background sits at 0.3, so the background fades
                // instead.
                if (oldState == VisibleState.Invisible)
                {
                    bgCanvasGroup.alpha = 1;
                    mainCanvasGroup.DOFade(1, 0.5f);
                }
                else
                {
                    mainCanvasGroup.alpha = 1;
                    bgCanvasGroup.DOFade(1, 0.5f);
                }
            }
            else
            {
                mainCanvasGroup.alpha = 1;
                bgCanvasGroup.alpha = 1;
            }

            showHidetoggleBtn.SetState(true);
        }

        void Awake()
        {
        }

        void Start()
        {
            showHidetoggleBtn.onToggleChanged += OnShowHideToggleChange;
            cancelButton.onClick.AddListener(OnCancelBtnClick);

            visibleState = VisibleState.Invisible;
            // Snaps to the closed position and deactivates the object, so the panel starts hidden
            // until Show or SemiHide is called.
            Hide(false);
        }

        private void OnCancelBtnClick()
        {
            CollectiveBundleDownloader.instance.OnCancelBtnClick();
        }

        void OnShowHideToggleChange(bool val)
        {
            if (!val)
            {
                SemiHide();
                return;
            }

            Show();
        }

        public void ProgressTo(float val)
        {
            // Out-of-range progress is clamped to the fill range, so 1.4 becomes 1 and -0.2
            // becomes 0.
            val = Mathf.Clamp01(val);
            progressImg.fillAmount = val;
        }

        public void OpenBundleDownSettingsPanel()
        {
            Debug.Log("bundleSettingsAciliyor");
            // Gets the settings window mediator from the facade, opens its "bundle_download_panel"
            // sub-panel and then semi-hides this panel.
            RallarexSettingsWindowMed settFAcMed = global::App.EvneMex.Facade.ins.GetMediator<RallarexSettingsWindowMed>();
            Debug.Log("bundleSettingsAciliyor ** " +settFAcMed);
            settFAcMed.ShowAndActivateSubPanel("bundle_download_panel", false);
            SemiHide();
        }


        public enum VisibleState
        {
            Visible,
            SemiVisible,
            Invisible
        }
    }
}
