/*
 * Displays one entry in the in-player video list: title, optional cover, size, duration and an
 * info-coin progress bar. One InitView overload fills it from a chapter and its registration
 * record. The other fills it from a single content node, hides the left panel, pins the time panel
 * to the right panel's bottom-right corner, and stores the node for the list to match against.
 * SelectAction and DeselectAction fade the background over one second.
 */
using Assets.Scripts.Mdl.Media.Video.VideoDm;
using Lms.Dm;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Common;
using Assets.Scripts.Mdl.Lms.Services;
using App.EvneMex;
using App.Dm;
using System.Security.AccessControl;
using DG.Tweening;
using Assets.Scripts.Common.Utils;
using Assets.Scripts.Games.Common.GameScoreView;

namespace Assets.Scripts.Mdl.Media.Video.VideoUI.VideoInnerList
{
    public class MimetoInnerVidListItem : MonoBehaviour
    {

        public Text titleLabel;
        public Text sizeLabel;
        public Text durationLabel;
        public Image coverImage;
        public Button existStatuButton;
        public CoinProgressView progressView;

        public LayoutElement leftLayoutElement;
        public LayoutElement rightLayoutElement;

        public RectTransform rectTr;
        public RectTransform timeHolderPanel;
        public LmsContentNode contentNode;
        public Image bgImage;

        /// <summary>
        /// Cover, size and duration are only filled when their references are set. The cover also
        /// needs chapter params that return an icon file.
        /// </summary>
        public void InitView(LmsContentChapter item, LmsChapterRegDm reg)
        {
            titleLabel.text = item.groupDm.title;


            var pams = item.groupDm.GetParams<LmsChapterParams>();
            if (pams != null)
            {
                if (coverImage)
                {
                    var fp = pams.GetIconFile();
                    if (fp != null)
                    {
                        var _sp = ResManager.ins.LoadAsset<Sprite>(fp.Value);
                        coverImage.sprite = _sp;
                    } 
               
                }
            }

            if (sizeLabel)
            {
                var totalSize = item.GetTotalVideoSize();

                // The total arrives in bytes and is shown in megabytes through UnitUtils.
                sizeLabel.text = UnitUtils.ConvertByteToMB( totalSize) + "MB";
            }



            if (durationLabel)
            {

                durationLabel.text = item.GetTotalDurationText();
            }

            #region left banner panel functions
            if (reg != null)
            {

                // Progress is the info coins earned in the registration's reward divided by the
                // sum of each content's maximum info coins. For example, 30 earned out of 120
                // possible gives 0.25. With no registration the bar is left untouched.
                var reward = reg.GetRawardEntity();
                var totalInfoPoints = 0;
                if (item.contentList != null)
                {
                    foreach (var content in item.contentList)
                    {
                        var earning = content.GetMaxGainInfoCoinCount();
                        totalInfoPoints += earning;
                    }
                }

                var infoEarnedPoints =  reward.GetCointCount(RewardDm.CoinType.Info);
                var ratio = (float)infoEarnedPoints / totalInfoPoints;


                progressView.ProgressTo(ratio);
            }

            #endregion
        }

        public void DeselectAction()
        {
            // Returns the background to full opacity.
            bgImage.DOFade(1, 1f);
        }

        public void SelectAction()
        {
            // An alpha of 160/255, about 0.63, marks the selected item.
            bgImage.DOFade(160f / 255f, 1f);
        }

        void SetStarAlpha(Image target, float alpha) {
            target.color = AlcColor.SetAlpha(target.color, alpha);
        }
        
        public void InitView(LmsContentNode contentNod)
        {
            titleLabel.text = contentNod.title;


            leftLayoutElement.gameObject.SetActive(false);
            // The panel is reparented first; anchors and pivot of (1,0) then pin it to the
            // bottom-right of the right layout element.
            timeHolderPanel.SetParent(  rightLayoutElement.transform);
            timeHolderPanel.anchorMin = new Vector2(1, 0);
            timeHolderPanel.anchorMax = new Vector2(1, 0);
            timeHolderPanel.pivot = new Vector2(1, 0);

            // The parent of the layout elements gets a 15-unit inset on every side.
            var _rectTr = rightLayoutElement.transform.parent.GetComponent<RectTransform>();
            _rectTr.offsetMin = new Vector2(15, 15);
            _rectTr.offsetMax = new Vector2(-15, -15);

            if (durationLabel)
            {
                durationLabel.text = contentNod.GetTotalDurationText();
            }

            // MimetoInnerVidListComp finds the selected item by comparing this field, so this
            // overload must set it.
            this.contentNode = contentNod;
        }

        void Start()
        {

        }

        void Awake()
        {
        }


    }
}
