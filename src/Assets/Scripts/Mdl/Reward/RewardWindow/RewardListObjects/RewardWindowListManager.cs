/*
 * Drives a two-level list inside a user page by sliding one holder sideways. The group list sits
 * at x = 0 and the chapter sub-list at x = -width. InitManager wires cgListView back to this
 * manager, starts building the group list, and slides to the group list. A row click calls
 * OpenSubList, which fills lmsListView, shows the back button, and slides left. HideSubList
 * reverses this. The subListIsOpen flag lets HideSubList run only while the sub-list is shown.
 */
using App.EvneMex;
using App.Dm;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Mdl.Reward.RewardWindow.RewardListObjects
{
    public class RewardWindowListManager : MonoBehaviour
    {
        public Button         backBtn;
        public Text           titleText;
        public RwCgListView   cgListView;
        public RwLmsListView  lmsListView;
        public RectTransform  holder;
        private bool          subListIsOpen;
        private RegModelHolder regData;
        
        void Start()
        {
            subListIsOpen = false;
            backBtn.gameObject.SetActive(false);
            backBtn.onClick.AddListener(HideSubList);
        }

        public void InitManager(AlcCookies dm, RegModelHolder regData)
        {
            backBtn.gameObject.SetActive(false);
            // This must be set before the list is built, because each group row's click handler
            // calls parentComp.OpenSubList.
            cgListView.parentComp = this;
            this.regData = regData;
            // The coroutine runs on cgListView, so its rows are spread over frames as that
            // component builds them.
            cgListView.StartCoroutine(cgListView.InitCgList(dm, regData));
            holder.DOAnchorPosX(0, 0.4f);
        }

        public void OpenSubList(RWLmsListItemView target)
        {
            var subDm = target.groupDm;
            var lmsReg = target.reg;
            subListIsOpen = true;
            var canvasGroup = backBtn.GetComponent<CanvasGroup>();
            canvasGroup.gameObject.SetActive(true);
            canvasGroup.DOFade(0, 1, 1f);

            // Sliding by exactly the sub-list's width brings the sub-list to where the group list
            // was.
            var width = (lmsListView.transform as RectTransform).rect.width;
            holder.DOAnchorPosX(-1 * width, 0.6f);
            titleText.text = subDm.title;
            lmsListView.InitView(subDm, regData, lmsReg);
        }

        public void HideSubList()
        {
            // This guard makes repeated back clicks, or the Start listener firing early, do
            // nothing when no sub-list is shown.
            if (!subListIsOpen)
                return;
            var canvasGroup = backBtn.GetComponent<CanvasGroup>();
            canvasGroup.gameObject.SetActive(true);
            // The button is deactivated only when the fade completes, so it fades out before
            // disappearing.
            canvasGroup.DOFade(0, 1f).OnComplete(() =>
            {
                backBtn.gameObject.SetActive(false);
            });
            subListIsOpen = false;
            holder.DOAnchorPosX(0, 0.4f);
            // The title is restored to the localized text for the "bolumler" key.
            titleText.text = LangDm.ins.Lcl("bolumler");
        }
    }
}
