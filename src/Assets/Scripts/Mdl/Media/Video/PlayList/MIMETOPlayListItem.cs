/*
 * Fills one playlist row in Unity UI from either a chapter with its registration record or a
 * single content node, and reflows the row for portrait or landscape. The chapter overload sets
 * the title, cover sprite, total duration, size in MB and a download-status glyph, then an
 * Info-coin progress ratio, and finally hides the lock overlay when the chapter is accessible. The
 * node overload does progress, lock and special duration work only for Namaz content nodes, and
 * only sets the duration for other nodes. Optional labels are tested with Unity's object
 * truthiness, so a prefab may leave them unassigned.
 */
using App.EvneMex;
using App.Dm;
using Assets.Scripts.Common.Extensions;
using Assets.Scripts.Common.Utils;
using Assets.Scripts.Games.Common.GameScoreView;
using Assets.Scripts.Mdl.Lms.Namaz.NamazModel;
using Lms.Dm;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Mdl.Media.Video.PlayList
{
    public class MIMETOPlayListItem : MonoBehaviour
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
        public RectTransform lockLayer;
        public RectTransform bookmarkRect;

        /// <summary>
        /// Only ever hides the lock layer and never shows it again, so its locked state comes from
        /// the prefab.
        /// </summary>
        public void InitView(LmsContentChapter item, LmsChapterRegDm reg)
        {
            this.titleLabel.text = item.groupDm.title;
            // With no params or no icon reference, the cover keeps the sprite already set on the
            // prefab.
            LmsChapterParams ragDm = item.groupDm.GetParams<LmsChapterParams>();
            if (ragDm != null)
            {
                var iconFileRef = ragDm.GetIconFile();
                if (iconFileRef != null)
                {
                    var sprite = ResManager.ins.LoadAsset<Sprite>(iconFileRef.Value);
                    this.coverImage.sprite = sprite;
                }
            }
            if (this.durationLabel)
            {
                this.durationLabel.text = item.GetTotalDurationText();
            }
            if (this.sizeLabel)
            {
                long size = item.GetTotalVideoSize();
                // The byte total is converted to megabytes by UnitUtils and shown with an "MB"
                // suffix.
                this.sizeLabel.text = UnitUtils.ConvertByteToMB(size) + "MB";
            }
            if (this.existStatuButton)
            {
                // Missing downloads get one icon glyph at 15% black alpha, and complete ones get
                // another at 90%, so the state shows by both symbol and opacity.
                if (!item.IsAllContentDownloaded())
                {
                    var label = this.existStatuButton.GetComponentInChildren<Text>();
                    label.text = "\uF00D";
                    label.color = RallarexColor.AlphaBlack(.15f);
                }
                else
                {
                    var label = this.existStatuButton.GetComponentInChildren<Text>();
                    label.text = "\uF00C";
                    label.color = RallarexColor.AlphaBlack(.9f);
                }
            }
            if (reg != null)
            {
                var rd = reg.GetRawardEntity();
                // Sums the maximum Info coins over all of the chapter's content nodes; a null or
                // empty list leaves the total at 0.
                int totalInfoCoin = 0;
                if (item.contentList != null)
                {
                    foreach (var node in item.contentList)
                    {
                        var count = node.GetMaxGainInfoCoinCount();
                        totalInfoCoin += count;
                    }
                }
                // The ratio is earned over possible coins, for example 3 earned of 12 gives 0.25;
                // Clamp01 caps any overshoot, so 15 of 12 shows as 1.
                var infoRate = (float)rd.GetCointCount(RewardDm.CoinType.Info) / (float)totalInfoCoin;
                infoRate = Mathf.Clamp01(infoRate);
                this.progressView.ProgressTo(infoRate);
            }
            if (item.IsFullOrSemiAccessible())
            {
                this.lockLayer.gameObject.SetActive(false);
            }
        }

        void SetStarAlpha(Image target, float alpha)
        {
            target.color = target.color.SetAlpha(alpha);
        }

        /// <summary>
        /// Progress and lock handling happen only for Namaz nodes; any other node gets only its
        /// duration text.
        /// </summary>
        public void InitView(LmsContentNode content)
        {
            this.titleLabel.text = content.title;
            if (content is NamazLmsContentNode)
            {
                NamazLmsContentNode namazContent;

                if (this.progressView)
                {
                    // With no registration record nothing has been earned, so the bar is set to
                    // zero.
                    var rD = content.contentRegDm;
                    if (rD != null)
                    {
                        var rd = rD.GetRawardEntity();

                        // Unlike the chapter overload, the total here is the node's own maximum
                        // and not a sum over children.
                        int totalInfoCoin = content.GetMaxGainInfoCoinCount();

                        var infoRate = (float)rd.GetCointCount(RewardDm.CoinType.Info) / (float)totalInfoCoin;
                        infoRate = Mathf.Clamp01(infoRate);
                        this.progressView.ProgressTo(infoRate);
                    }
                    else
                    {
                        this.progressView.ProgressTo(0);
                    }
                }


                // The type check above guarantees this cast succeeds.
                namazContent = content as NamazLmsContentNode;

                if (this.lockLayer)
                {

                    // Only a true accessible flag hides the lock; otherwise it stays as the prefab
                    // has it.
                    var isAccessible = content.accessible;
                    Debug.Log(content.title + " - accessible :*** " + isAccessible);
                    if (isAccessible == true)
                    {
                        this.lockLayer.gameObject.SetActive(false);
                    }
                }
                else
                {
                    Debug.Log("*****" + content.title + " lock layer missing");
                }

                if (this.durationLabel)
                {
                    // Multi-part content uses GetTotalDuration as seconds and formats it through
                    // TimeSpan and ToPlayerString; single-part content uses the node's own
                    // duration text.
                    if (namazContent.hasContentParts)
                    {
                        var text = System.TimeSpan.FromSeconds(namazContent.GetTotalDuration()).ToPlayerString();
                        this.durationLabel.text = text;
                    }
                    else
                    {
                        this.durationLabel.text = content.GetTotalDurationText();
                    }
                }
            }
            else
            {
                if (this.durationLabel)
                {
                    this.durationLabel.text = content.GetTotalDurationText();
                }
            }
        }

        void Start()
        {
        }

        void Awake()
        {
        }

        /// <summary>
        /// Portrait lets the left column flex (flexibleWidth 0.7, no minimum) and sets the row
        /// height to 186. Landscape fixes the left column at a minimum of 244.25 with no flex, sets
        /// the height to 136 and forces the progress view on. This method never hides the progress
        /// view again.
        /// </summary>
        public void UpdateOrientationState(bool isPotrait)
        {

            Debug.Log(this.name + " : " + isPotrait + leftLayoutElement.flexibleWidth);

            // sizeDelta is a struct copy, so it only takes effect once it is written back to
            // rectTr below.
            var sizeDelta = rectTr.sizeDelta;

            if (isPotrait)
            {
                this.leftLayoutElement.minWidth = 0;
                this.leftLayoutElement.flexibleWidth = .7f;
                sizeDelta.y = 186;
            }
            else
            {
                this.leftLayoutElement.flexibleWidth = 0;
                this.leftLayoutElement.minWidth = 244.25f;
                progressView.gameObject.SetActive(true);

                sizeDelta.y = 136;
            }
            this.rectTr.sizeDelta = sizeDelta;
            // Both columns are marked so the layout system recomputes them on its next pass,
            // picking up the new widths.
            LayoutRebuilder.MarkLayoutForRebuild(this.leftLayoutElement.transform as RectTransform);
            LayoutRebuilder.MarkLayoutForRebuild(this.rightLayoutElement.transform as RectTransform);
        }
    }
}
