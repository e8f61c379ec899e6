/*
 * Side panel listing a namaz node's parts as header labels and cue thumbnails, sliding in or out
 * beside the video. SetPanelData rebuilds the list from the node's parts. Clicking a header or
 * thumbnail centers it and raises OnNodeClick with the part and, for thumbnails, the cue.
 * ChangeActiveNode highlights the thumbnail of the playing cue. Opening narrows the media and UI
 * areas to leave room for the panel and closing restores full width; the choice is stored in
 * PlayerPrefs and restored in Start.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Mdl.Lms.Namaz.NamazPlayer;
using Assets.Scripts.Common.Utils.Display;
using App.EvneMex;
using Assets.Scripts.Mdl.Lms.Namaz.NamazModel;
using Assets.Scripts.Mdl.Lms.Namaz.NamazModel.Entities;
using System.Linq;
using UnityEngine.Events;
using DG.Tweening;
using UniRx;
using Assets.Scripts.Common.CommonUI.UIComps;

namespace Assets.Scripts.Mdl.Lms.Namaz.NamazPlayer.ThumbView {
    /// <summary>
    /// Carries the part and the cue; the cue is null when a part header was clicked.
    /// </summary>
    [System.Serializable]
    public class NamazThumbEvent : UnityEvent<NhContentPartVm, NhTimelineNode> { }

    public class NamazThumbPanel : MonoBehaviour {
        public GameObject panelRef;
        public GameObject scrollContent;
        public Button toggleButton;
        public NamazThumbImgButton btnPrefab;
        public NamazThumbSeperator seperatorPrefab;
        public NamazThumbEvent OnNodeClick;
        /// <summary>
        /// Replaced in Start by the measured ratio of panel width to canvas width.
        /// </summary>
        public float panelWidthRatio = 0.15f;

        private List<NamazThumbImgButton> thumbBtnList;
        private List<NamazThumbSeperator> headerLabelList;
        public ScrollRect scrollView;
        public UIScrollSnapComp scrollSnap;
        public RectTransform thumbPanelRect;
        public RectTransform thumbCanvasRect;
        public RectTransform mediaRect;
        public RectTransform mediaCanvasRect;
        public RectTransform uiHolderRect;
        public RectTransform uiCanvasRect;
        public RectTransform toggleBtnRect;
        /// <summary>
        /// Stored as 1 when the panel is open and 0 when closed; a missing key counts as open.
        /// </summary>
        const string PREFS_KEY = "is_nh_thumb_open";

        void Start() {
            // A new event is created here, so listeners must be added after Start runs.
            OnNodeClick = new NamazThumbEvent();
            // Example: a 300-unit panel on a 2000-unit canvas gives 0.15, so shrinking sets the
            // right anchor of media and UI to 0.85.
            panelWidthRatio = thumbPanelRect.rect.size.x / thumbCanvasRect.rect.size.x;
            if (PlayerPrefs.GetInt(PREFS_KEY, 1) == 1) {
                this.ShrinkContentAndUI(false);
            }
            else {
                this.ExpandContentAndUI(false);
            }
        }

        /// <summary>
        /// Clears the previous buttons and headers, then builds them again in part order.
        /// </summary>
        public void SetPanelData(NamazLmsContentNode data) {
            this.scrollContent.transform.GetComponentsInChildren<NamazThumbImgButton>();
            if (this.thumbBtnList != null) {
                ViewListUtils.ClearViewList<NamazThumbImgButton>(this.thumbBtnList);
            }

            if (this.headerLabelList != null) {
                ViewListUtils.ClearViewList<NamazThumbSeperator>(this.headerLabelList);
            }

            this.headerLabelList = new List<NamazThumbSeperator>();
            this.thumbBtnList = new List<NamazThumbImgButton>();

            var nodes = new List<NhTimelineNode>();
            
            var partList = data.partList;
            var labelIndex = 0;
            foreach (var part in partList) {
                var t = part.model.timeline;
                if (t.isThumbs) {
                    nodes = nodes.Concat(t.nodeList).ToList();
                }

                // labels is read by part position, so it needs an entry for every part; "x" means
                // no header for that part.
                if(data.labels != null) {
                    var label = data.labels[labelIndex];
                    if (label != "x") {
                        var header = Instantiate(seperatorPrefab, this.scrollContent.transform, false);
                        NhContentPartVm targetPart = part;
                        // A header that follows an "x" opens the previous part: with labels x, B
                        // the header B targets part 0.
                        if (labelIndex > 0 && data.labels[labelIndex - 1] == "x") {
                            targetPart = partList[labelIndex - 1];
                        }
                        header.InitButton(targetPart, label);
                        // Each closure captures its own header and targetPart, declared inside the
                        // loop.
                        header.GetComponent<Button>().onClick.AddListener(() => {
                            this.CenterToItem(header.transform as RectTransform);                              
                            this.LoadPartAction(targetPart);
                        });
                        this.headerLabelList.Add(header);
                    }
                }

                if (t.isThumbs) {
                    foreach (var node in t.nodeList) {
                        // The sprite's asset name is the cue image name without ".jpg".
                        var thumbSprite = ResManager.ins.bundleManager.LoadAsset<Sprite>(new BundleFileNamePair() {
                            bundleName = "lms_namaz",
                            name = node.imgName.Replace(".jpg", "")
                        });
                        var btn = Instantiate(btnPrefab, this.scrollContent.transform, false);
                        NhContentPartVm targetPart = part;
                        // The order index is the button count before this one is added, so it runs
                        // 0, 1, 2 across all parts.
                        btn.InitButton(node, thumbSprite, targetPart, thumbBtnList.Count);
                        btn.GetComponent<Button>().onClick.AddListener(() => {
                            this.CenterToItem(btn.transform as RectTransform);
                            this.LoadPartAction(btn);
                        });
                        this.thumbBtnList.Add(btn);
                    }
                }
                labelIndex++;
            }
            // Starts with the first child of the content snapped into view.
            this.CenterToItem(this.scrollContent.transform.GetChild(0).transform as RectTransform);
        }

        private void LoadPartAction(NamazThumbImgButton btn) {
            var part = btn.contentPart;
            var item = btn.node;
            OnNodeClick.Invoke(part, item);
        }

        private void LoadPartAction(NhContentPartVm targetPart) {
            OnNodeClick.Invoke(targetPart, null);
        }

        bool isShown = true;

        /// <summary>
        /// The panel is visible at anchored x 0; the toggle glyph and button size change with it,
        /// tweened over one second when showTween is true.
        /// </summary>
        public void ShowPanel(bool showTween) {
            var rect = panelRef.GetComponent<RectTransform>();
            isShown = true;
            Debug.Log("show action");
            this.toggleButton.GetComponentInChildren<Text>().text = "\uF054";
            if (showTween) {
                rect.DOAnchorPosX(0, 1, false);                
                this.toggleBtnRect.DOSizeDelta(new Vector2(66, 55), 1);
            }
            else {
                rect.anchoredPosition = new Vector2(0, rect.anchoredPosition.y);
                this.toggleBtnRect.sizeDelta = new Vector2(66, 55);
            }
        }
            

        /// <summary>
        /// Moves the panel 198 units right of its shown position and enlarges the toggle button.
        /// </summary>
        public void HidePanel(bool useTween) {
            var rect = panelRef.GetComponent<RectTransform>();
            isShown = false;
            Debug.Log("hide action");
            this.toggleButton.GetComponentInChildren<Text>().text = "\uF053";
            if (useTween) {
                rect.DOAnchorPosX(198, 1);
                this.toggleBtnRect.DOSizeDelta(new Vector2(80, 77), 1);
            }
            else {
                rect.anchoredPosition = new Vector2(198, rect.anchoredPosition.y);
                this.toggleBtnRect.sizeDelta = new Vector2(80, 77);
            }
        }

        // @Public
        public void TogglePanel() {
            // Flips by isShown and stores the new state so Start opens the panel the same way next
            // time.
            if (!this.isShown) {
                PlayerPrefs.SetInt(PREFS_KEY, 1);
                this.ShrinkContentAndUI(true);
            }
            else {
                PlayerPrefs.SetInt(PREFS_KEY, 0);
                this.ExpandContentAndUI(true);
            }
        }

        /// <summary>
        /// Narrows media and UI to the left 1 - panelWidthRatio of their parent, then slides the
        /// panel in; isShown is set at once, before any tween ends.
        /// </summary>
        private void ShrinkContentAndUI(bool useTween = true) {
            this.isShown = true;
            var ratio = 1 - panelWidthRatio;
            Debug.Log("shrink ediliyor ::: " + ratio);
            if (useTween) {
                this.mediaRect.DOAnchorMax(new Vector2(ratio, 1), 1);
                this.uiHolderRect.DOAnchorMax(new Vector2(ratio, 1), 1);
            }
            else {
                this.mediaRect.anchorMax = new Vector2(ratio, 1);
                this.uiHolderRect.anchorMax = new Vector2(ratio, 1);
            }
            this.ShowPanel(useTween);
        }

        /// <summary>
        /// Restores full width for media and UI and slides the panel out.
        /// </summary>
        private void ExpandContentAndUI(bool useTween = true) {
            this.isShown = false;
            if (useTween) {
                this.mediaRect.DOAnchorMax(new Vector2(1, 1), 1);
                this.uiHolderRect.DOAnchorMax(new Vector2(1, 1), 1);
            }
            else {
                this.mediaRect.anchorMax = Vector2.one;
                this.uiHolderRect.anchorMax = Vector2.one;
            }

            this.HidePanel(useTween);
        }

        /// <summary>
        /// A button matches only when both its cue and its part are the same references, so the
        /// same cue in another part stays unlit. The match is lit and centered and other lit
        /// buttons are reset; with no match every lit button is reset.
        /// </summary>
        internal void ChangeActiveNode(NhTimelineNode node, NhContentPartVm contentPart) {
            foreach (var btn in this.thumbBtnList) {
                if (btn.node == node && btn.contentPart == contentPart) {
                    btn.AddActiveState();
                    this.CenterToItem(btn.GetComponent<RectTransform>());
                }
                else if (btn.isActiveState) {
                    btn.RemoveActiveState();
                }
            }
        }
        /// <summary>
        /// Delegates to scrollSnap with a zero offset.
        /// </summary>
        public void CenterToItem(RectTransform obj) {
            this.scrollSnap.SnapToLayoutY(obj, 0f);
        }
    }
}
