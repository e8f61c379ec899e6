/*
 * Drives the settings window header, which shows either a single title or a top/bottom label pair,
 * and slides the back and close buttons in or out with DOTween. Start hides the back button and
 * shows the localized, upper-cased initial title. SetSubPanelState switches the header to a sub
 * panel. PanelBackEndAction restores the root state by showing close, hiding back and showing the
 * initial title again.
 */
using App.Dm;
using Assets.Scripts.Common.Extensions;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Mdl.SettingsWindow
{
    public class AlcSWHeaderView : MonoBehaviour
    {
        public string titleInitialLangKey = "settings";
        public Text titleLabel;
        public Text topLabel;
        public Text bottomLabel;
        public GameObject labelPairHolder;
        public Button backBtn;
        public Button closeBtn;
        private void Start()
        {
            HideBtn(backBtn);
            titleLabel.text = LangDm.TLcl(titleInitialLangKey).RallarexToUpper();
        }

        public void SetSubPanelState(AlcSettingsSubPanelVm panelItemVm)
        {
            // The close button is hidden only when this sub panel is not the window's focus panel;
            // otherwise it keeps its current state.
            if (AlcSettingsWindowMed.focusPanelName != panelItemVm.name)
            {
                HideBtn(closeBtn);
            }
            ShowBtn(backBtn);

            // A non-empty bottom label selects the two-line layout and skips the single-title
            // setup below.
            if (!string.IsNullOrEmpty(panelItemVm.bottomLabel))
            {
                SetPairText(panelItemVm.label, panelItemVm.bottomLabel);
                return;
            }
            titleLabel.gameObject.SetActive(true);
            titleLabel.text = panelItemVm.label.RallarexToUpper();
            labelPairHolder.gameObject.SetActive(false);
        }


        private void SetPairText(string topText, string bottomText)
        {
            labelPairHolder.gameObject.SetActive(true);
            titleLabel.gameObject.SetActive(false);
            topLabel.text = topText.RallarexToUpper();
            bottomLabel.text = bottomText;
        }

        public void PanelBackEndAction()
        {
            ShowBtn(closeBtn);
            HideBtn(backBtn);
            titleLabel.gameObject.SetActive(true);
            labelPairHolder.gameObject.SetActive(false);
            titleLabel.text = LangDm.ins.Lcl(titleInitialLangKey).RallarexToUpper();
        }


        private void ShowBtn(Button btn)
        {
            RectTransform rect = btn.transform as RectTransform;
            // Killing any running tween on the rect first keeps an earlier show or hide slide from
            // competing with this one.
            rect.DOKill();
            // Slides the button to anchored Y 0 over one second.
            rect.DOAnchorPosY(0, 1f);
        }

        private void HideBtn(Button btn)
        {
            RectTransform rect = btn.transform as RectTransform;
            rect.DOKill();
            // Slides the button to anchored Y -108 over one second, so even the hide in Start is
            // animated rather than instant.
            rect.DOAnchorPosY(-108, 1f);
        }

    }
}
