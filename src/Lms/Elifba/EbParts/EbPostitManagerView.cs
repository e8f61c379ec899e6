/*
 * Shows one image at a time from a post-it panel model and slides between images using two Image
 * components that trade roles. visible holds the image on screen and replecement holds the
 * incoming one. UpdatePostit places the incoming image off one side, tweens both images
 * horizontally, and SwapImages flips the roles when the incoming tween ends. The navigation
 * buttons and a full-size transparent click layer only report a target index through onNavClick;
 * they do not change the image themselves. Sizing follows one of three modes: preserveEditorSize
 * scales the parent once and skips per-image sizing, alignBottom derives the height from the
 * texture aspect, and fitHeight fits the height minus topOffset.
 */
using System;
using Assets.Scripts.Common.CommonUI.UIComps;
using Assets.Scripts.Common.Extensions.GameObjectExt;
using DG.Tweening;
using UMP;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Lms.Elifba.EbParts {
    public class EbPostitManagerView : MonoBehaviour, IPointerEnterHandler, IEventSystemHandler,
        IPointerExitHandler {
        public Image targetImg;
        public Image bufferImage;
        Image visible;
        Image replecement;
        public int currentIndex;
        public CanvasGroup navHolder;
        public Action<int> onNavClick;
        public EbPostitPanelModel model;
        public bool alignBottom;
        public bool fitHeight;
        public int topOffset;
        public bool preserveEditorSize;

        Tweener targetTween;
        Tweener bufferTween;

        public virtual void InitView(EbExamplePageModel parentModel, EbPostitPanelModel postitModel) {
            model = postitModel;
            targetImg.sprite = GetPostitImage(0);
            targetImg.preserveAspect = true;
            bufferImage.preserveAspect = true;
            visible = targetImg;
            replecement = bufferImage;
            bufferImage.gameObject.SetActive(false);

            // -1 keeps the first UpdatePostit(0) from being skipped as the same index. Because 0 >
            // -1, that first image slides in from the right.
            currentIndex = -1;

            // Values in the model's dictionary override the inspector values, which act only as
            // defaults.
            fitHeight = postitModel.GetDicBool("fitHeight", fitHeight);
            topOffset = postitModel.GetDicInt("topOffset", topOffset);

            var rect = targetImg.transform.parent as RectTransform;
            var w = rect.rect.width;

            if (preserveEditorSize){
                // Scales the parent by its width times the container scale over a base width of
                // 428. For example, width 300 at scale 1.5 gives about 1.05.
                var scale = FenbetoCanvasRect.GetScale("ebContainer");
                var scaleBase = 428f;

                var nScale = (rect.rect.size.x * scale) / scaleBase;
                rect.localScale = new Vector3(nScale, nScale, nScale);
                rect.hasChanged = true;
            }
        }

        void Start() {
            // The click layer is configured from the trigger's Start observable, so its setup runs
            // once the added trigger component starts.
            var btnComp = this.navHolder.gameObject
                .AddComponentAsChild<Button>("btnLayer");

            btnComp.gameObject.SetActive(true);

            var rt = btnComp.gameObject
                .AddComponent<ObservablePointerClickTrigger>();

            rt.StartAsObservable()
                .Subscribe(x => {
                    btnComp.gameObject.AddComponent<Image>().color = Color.clear;
                    // Sibling index 0 puts the transparent layer behind the other children of
                    // navHolder, and the anchors and offsets stretch it over the whole holder.
                    btnComp.transform.SetSiblingIndex(0);
                    var comps = btnComp.gameObject.GetOrCreate<RectTransform>();

                    comps.localScale = Vector3.one;
                    comps.offsetMin = Vector2.zero;
                    comps.offsetMax = Vector2.zero;
                    comps.anchorMin = Vector2.zero;
                    comps.anchorMax = Vector2.one;

                    btnComp.transition = Selectable.Transition.None;
                    btnComp.onClick.AddListener(OnPostitBtnLayerClick);
                });
        }

        void OnPostitBtnLayerClick() {
            // The click layer reports the current index, not a new one.
            onNavClick(this.currentIndex);
        }

        public virtual void UpdatePostit(int index) {
            // Skips the update when the object is inactive, there is no model, the index is
            // already shown, or the index is past the end of the list.
            if (!gameObject.activeSelf) return;
            if (model == null) return;
            if (index == currentIndex) return;
            if (index >= model.postitVmList.Count) return;

            bufferImage.gameObject.SetActive(true);

            // Kill(true) completes both running tweens, which also fires the buffer tween's
            // OnComplete. SwapImages therefore settles the roles before the new slide starts.
            if (targetTween != null) {
                targetTween.Kill(true);
                bufferTween.Kill(true);
            }

            var parent = targetImg.transform.parent as RectTransform;
            var visibleRect = visible.transform as RectTransform;
            var replacementRect = replecement.transform as RectTransform;
            var w = parent.rect.width;
            var startX = 0f;
            var destX = 0f;

            if (preserveEditorSize) {
                // A higher index enters from the right while the old image leaves to the left; a
                // lower index does the reverse. With a parent 400 wide, going from 1 to 2 starts
                // the new image at 400 and sends the old one to -400.
                if (index > currentIndex){
                    startX = visibleRect.rect.width;
                    destX = -startX;
                }else{
                    startX = visibleRect.rect.width * -1;
                    destX = visibleRect.rect.width;
                }
            }
            else if (index > currentIndex){
                startX = w;
                destX = -w;
            }else{
                startX = -w;
                destX = w;
            }

            visibleRect.anchoredPosition = new Vector2(0, 0);
            replacementRect.anchoredPosition = new Vector2(startX, 0);

            var sp = GetPostitImage(index);

            replecement.sprite = sp;
            replecement.preserveAspect = true;

            UpdateImageSize(visibleRect, parent);
            UpdateImageSize(replacementRect, parent);

            var tweenEase = .6f;

            targetTween = visibleRect.DOAnchorPosX(destX, tweenEase);

            // The incoming image ends at half the spare width; for example, a 400 parent with a
            // 300 image gives 50. In preserveEditorSize it ends at 0.
            var bufferDestX = (parent.rect.width - replacementRect.sizeDelta.x) * .5f;

            if (preserveEditorSize) bufferDestX = 0;

            bufferTween = replacementRect.DOAnchorPosX(bufferDestX, tweenEase)
                .OnComplete(() => { SwapImages(); });
            // Updated at once, not when the tween ends, so fast repeated calls compare against the
            // latest target.
            currentIndex = index;
        }

        void SwapImages() {
            if (visible == targetImg) {
                visible = bufferImage;
                replecement = targetImg;
            }else {
                visible = targetImg;
                replecement = bufferImage;
            }
        }

        void UpdateImageSize(RectTransform target, RectTransform holderRect) {
            if (preserveEditorSize) return;

            var width = holderRect.rect.width;
            var height = holderRect.rect.height;

            if (alignBottom) {
                var img = target.GetComponent<Image>();

                if (img && img.sprite) {
                    var tWidth = img.sprite.texture.width;
                    var tHeight = img.sprite.texture.height;

                    // alignBottom keeps the full holder width and derives the height from the
                    // texture. A 400 holder with an 800x600 texture gives a height of 300.
                    height = ((float) tHeight / (float) tWidth) * width;
                }
            } else if (fitHeight) {
                var img = target.GetComponent<Image>();

                if (img && img.sprite) {
                    var tWidth = img.sprite.texture.width;
                    var tHeight = img.sprite.texture.height;

                    // fitHeight takes topOffset off the height and narrows the width to the aspect
                    // width if that is smaller. For a 400x300 holder, topOffset 20 and an 800x600
                    // texture, this gives 373.3 x 280.
                    height = height - topOffset;

                    var scaleHeight = ((float) tWidth / (float) tHeight) * height;

                    if (scaleHeight < width) width = scaleHeight;
                }
            }

            target.sizeDelta = new Vector2(width, height);
        }

        public virtual void Show() {
            GetCG().DOFade(1, .5f);
        }

        public virtual void Hide() {
            GetCG().DOFade(0, .5f);
        }

        /// <summary>
        /// Adds a CanvasGroup on first use so Show and Hide always have one to fade.
        /// </summary>
        CanvasGroup GetCG() {
            var comp = GetComponent<CanvasGroup>();

            if (comp == null) comp = gameObject.AddComponent<CanvasGroup>();

            return comp;
        }

        public Sprite GetPostitImage(int contentIndex) {
            // The index is not range-checked here; callers keep it inside postitVmList.
            var pm = model.postitVmList[contentIndex];
            var sp = EbAssetProvider.current.LoadContentAsset<Sprite>(pm.imgName);

            return sp;
        }

        public void OnPointerExit(PointerEventData eventData) {
            navHolder.DOFade(.1f, .7f);
        }

        public void OnPointerEnter(PointerEventData eventData) {
            navHolder.DOFade(1f, .7f);
        }

        public void PrevBtnAction() {
            var targetIndex = currentIndex - 1;

            // Below 0 wraps to the last image. This includes the starting index -1.
            if (targetIndex < 0) targetIndex = model.postitVmList.Count - 1;

            onNavClick(targetIndex);
        }

        public void NextBtnAction() {
            var targetIndex = currentIndex + 1;

            // Past the last image wraps to 0.
            if (targetIndex >= model.postitVmList.Count) targetIndex = 0;

            onNavClick(targetIndex);
        }
    }
}
