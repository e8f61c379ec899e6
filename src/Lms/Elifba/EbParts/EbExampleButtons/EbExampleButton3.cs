/*
 * Example cell that fits its main image inside the cell's vertical padding and can reveal a second
 * image, trImage, for the answer toggle. InitButton loads sprite pairs from the parent model's
 * prefixes (and the tr pair only when IsTr is set), or a shared default sprite for disabled cells.
 * It hides trImage through its CanvasGroup and then sizes both images. SetSprite recalculates size
 * and vertical position on each call and records the resting position in targetPos, which
 * ToggleAnswer tweens back to. Answer mode fades trImage in, shrinks the main image to trModeScale
 * and slides it to the top padding. Hover and selection set sprites on both images directly
 * instead of going through SetSprite.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Lms.Elifba.EbParts.EbExampleButtons
{
    public class EbExampleButton3 : EbExampleBaseButton
    {
        public Image trImage;
        /// <summary>
        /// Scale of the main image while answer mode is on.
        /// </summary>
        float trModeScale = .9f;

        /// <summary>
        /// Anchored position from the last SetSprite call made outside answer mode; restored when
        /// answer mode is turned off.
        /// </summary>
        Vector2 targetPos;

        public override void InitButton(EbExampleButtonVM _model, EbExamplePanelModel _parentModel)
        {
            var provider = EbAssetProvider.current;
            this.vPadding = _parentModel.buttonVerticalPadding;

            var no = _model.imgNo;

            if (_model.enable)
            {
                var normalSp = provider.CreateEbSprite(_parentModel.arabicNormalLetterSourcePrefix, no);
                var overSp = provider.CreateEbSprite(_parentModel.arabicHoverLetterSourcePrefix, no);

                this.arNormalSprite = normalSp;
                this.arOverSprite = overSp;

                if (App.Dm.LangDm.IsTr)
                {
                    var trNormalSp = provider.CreateEbSprite("tn", no);
                    var trOverSp = provider.CreateEbSprite("th", no);

                    this.trNormalSprite = trNormalSp;
                    this.trOverSprite = trOverSp;

                    trImage.sprite = trNormalSp.sprite;
                }

                this.normalSprite = arNormalSprite;
                this.overSprite = arOverSprite;
            }
            else
            {
                // Disabled cells show the shared default sprite at scale 1 in both states and load
                // no tr sprites.
                var sp = provider.LoadSharedAsset<Sprite>("eb_default_cell_img");
                var mSp = new EbSprite()
                {
                    scale = 1,
                    sprite = sp
                };

                this.arNormalSprite = mSp;
                this.arOverSprite = mSp;
            }

            this.trImage.preserveAspect = true;
            trImage.GetComponent<CanvasGroup>()
                .alpha = 0f;

            base.InitButton(_model, _parentModel);

            // Applied after base InitButton so that the final size, position and targetPos come
            // from arNormalSprite.
            SetSprite(arNormalSprite);
            UpdateTrImageSize();
        }

        void UpdateTrImageSize()
        {
            // Skipped when trImage has no sprite, for example for disabled cells or when IsTr is
            // false.
            if (!trImage.sprite)
                return;

            var trm = trImage.transform as RectTransform;

            var trw = trRect.rect.width;
            var trh = trRect.rect.height;

            var imgW = this.trNormalSprite.sprite.texture.width;
            var imgH = this.trNormalSprite.sprite.texture.height;
            var oPadding = vPadding * cellScale;
            // wS is the share of the cell height left inside the padding. For a height of 200 with
            // vPadding 15 and cellScale 1, wS = 170/200 = 0.85 and h = 200 * 0.28 * 0.85 = 47.6 at
            // scale 1. A 2:1 tr texture then gives w = 95.2.
            var wS = (trRect.rect.height - oPadding * 2) / trh;

            var sd = trm.sizeDelta;
            var h = (trRect.rect.height * .28f) * wS * this.trNormalSprite.scale;
            var w = h * (imgW / (float) imgH);

            sd.x = w;
            sd.y = h;
            trm.sizeDelta = sd;
        }

        /// <summary>
        /// The base call re-applies normalSprite through this class's SetSprite, and then trImage
        /// is resized to the new cell size.
        /// </summary>
        public override void OnCellSizeChanged(float cellScale)
        {
            base.OnCellSizeChanged(cellScale);
            UpdateTrImageSize();
        }

        public override void ToggleAnswer(bool state)
        {
            if (model.enable)
            {
                this.trModeActive = state;
                var trCg = trImage.GetComponent<CanvasGroup>();
                var arRect = targetImage.transform as RectTransform;

                var oPadding = vPadding * cellScale;

                // On: trImage fades in from 0 over 1 s, the main image slides to the negative
                // padding over 0.6 s, and its scale drops to 0.9 at once. Off: the fade and the
                // slide are reversed.
                if (state)
                {
                    trCg.alpha = 0;
                    trCg.DOFade(1, 1f);
                    arRect.DOAnchorPosY(-1f * oPadding, .6f);
                    arRect.localScale = new Vector3(trModeScale, trModeScale, trModeScale);
                }
                else
                {
                    trCg.DOFade(0, 1f);

                    // Returns to the y recorded in targetPos by SetSprite.
                    arRect.DOAnchorPosY(targetPos.y, .6f);
                    arRect.localScale = new Vector3(1, 1, 1);
                }
            }
        }

        protected override void SetSprite(EbSprite sprite)
        {
            if (sprite.sprite != null)
            {
                targetImage.sprite = sprite.sprite;
                targetImage.preserveAspect = true;
                var trw = trRect.rect.width;
                var trh = trRect.rect.height;

                var imgW = sprite.sprite.texture.width;
                var imgH = sprite.sprite.texture.height;

                var trm = targetImage.transform as RectTransform;
                trm.localScale = new Vector3(1f, 1f, 1f);

                var sd = trm.sizeDelta;
                var oPadding = vPadding * cellScale;
                // Height is the cell height inside the padding times sprite.scale, and width
                // follows the texture aspect.
                var h = ((trRect.rect.height - oPadding * 2) * sprite.scale);
                var w = h * (imgW / (float) imgH);

                sd.x = w;
                sd.y = h;

                // A width that reaches the cell width minus 24 is clamped to that value, and the
                // height is scaled to match. For a 200x200 cell with padding 15, h = 170; a 3:1
                // texture gives w = 510, so the size becomes 176 x 58.67.
                if (w >= (trw - 24))
                {
                    var canW = trw - 24;
                    var wR = (canW * h) / w;

                    sd.x = canW;
                    sd.y = wR;
                }

                var cPos = trm.anchoredPosition;
                // Centres the image vertically using h from before the clamp. A 200 cell with h =
                // 170 gives -15.
                var oneDoY = ((trh - h) / 2) * -1;

                cPos.y = oneDoY;
                trm.sizeDelta = sd;

                // In answer mode, the position moves to the top padding and the scale to
                // trModeScale. targetPos is not updated, so turning answer mode off returns to the
                // last normal position.
                if (trModeActive)
                {
                    cPos.y = oPadding * -1;

                    trm.localScale = new Vector3(trModeScale, trModeScale, trModeScale);
                }
                else
                {
                    targetPos = cPos;
                }

                trm.anchoredPosition = cPos;
            }
        }

        /// <summary>
        /// Overridden to do nothing, so the pairs set in InitButton stay fixed and the answer
        /// toggle never swaps them.
        /// </summary>
        protected override void UpdateSprites()
        {
        }

        /// <summary>
        /// Unlike the base, this ignores group selection and sets both sprites directly without
        /// recomputing size.
        /// </summary>
        public override void OnPointerEnter(PointerEventData eventData)
        {
            if (!isSelected)
            {
                targetImage.sprite = arOverSprite.sprite;
                trImage.sprite = trOverSprite.sprite;
            }
        }

        public override void DeselectAction()
        {
            base.DeselectAction();

            targetImage.sprite = arNormalSprite.sprite;
            trImage.sprite = trNormalSprite.sprite;
        }

        public override void SelectAction()
        {
            base.SelectAction();

            // The base call has already set the main image to overSprite; this adds the matching
            // tr hover sprite.
            trImage.sprite = trOverSprite.sprite;
        }

        public override void OnPointerExit(PointerEventData eventData)
        {
            if (!isSelected)
            {
                targetImage.sprite = arNormalSprite.sprite;
                trImage.sprite = trNormalSprite.sprite;
            }
        }
    }
}
