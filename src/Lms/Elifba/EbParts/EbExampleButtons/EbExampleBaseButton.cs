/*
 * Base behaviour for a clickable example cell that switches between a normal and a hover sprite
 * and grows while selected. InitButton uses UpdateSprites to pick the transliteration or Arabic
 * sprite pair, shows the normal sprite and clears the selection state. A click only reports
 * model.index through onClick. SelectAction adds a fresh Canvas with override sorting so the
 * selected cell draws above its neighbours, and DeselectAction removes it when the shrink tween
 * ends. Group selection is a separate state that tints groupImg or shows the hover sprite. While
 * that state is set, pointer hover leaves the sprite alone.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Lms.Elifba.EbParts.EbExampleButtons
{
    public class EbExampleBaseButton: MonoBehaviour,IPointerDownHandler,IPointerEnterHandler,IPointerExitHandler,IPointerUpHandler,IPointerClickHandler
    {
        public EbExampleButtonVM model;
        public Image targetImage;

        public EbSprite normalSprite;
        public EbSprite overSprite;
        public EbSprite trNormalSprite;
        public EbSprite trOverSprite;
        public EbSprite arNormalSprite;
        public EbSprite arOverSprite;

        public bool trModeActive;
        public Action<int> onClick;
        /// <summary>
        /// Default only; InitButton overwrites it with the parent model's buttonVerticalPadding.
        /// </summary>
        public float vPadding = 15;
        /// <summary>
        /// Set by OnCellSizeChanged. The base SetSprite ignores it, but subclasses use it to scale
        /// the padding.
        /// </summary>
        protected float cellScale = 1;


        /// <summary>
        /// Static, so one counter is shared by every button. Each selection takes the next value,
        /// so the most recent selection draws on top. For example, after init, selecting A gives
        /// order 1 and then B gives 2.
        /// </summary>
        protected static int sortingIndex;
        public bool isSelected;
        protected bool isGroupSelect;

        protected RectTransform trRect;

        /// <summary>
        /// Kept so that a running scale tween can be finished before a new one starts on the same
        /// transform.
        /// </summary>
        protected Tweener scaleTween;

        public virtual void InitButton(EbExampleButtonVM _model, EbExamplePanelModel _parentModel)
        {
            this.model = _model;
            vPadding = _parentModel.buttonVerticalPadding;

            trRect = transform as RectTransform;

            UpdateSprites();

            if (targetImage != null)
            {
                targetImage.gameObject.SetActive(true);
                targetImage.preserveAspect = true;
                SetSprite(normalSprite);
            }

            isSelected = false;
            isGroupSelect = false;

            // Initialising any button resets the shared counter for all buttons.
            sortingIndex = 1;
        }

        public Image groupImg;
        public virtual void GroupSelectAction(EbExampleGroupModel groupDm)
        {
            if (isGroupSelect)
                return;

            isGroupSelect = true;

            // White means no group colour, so the hover sprite is shown instead. Otherwise
            // groupImg is tinted and its CanvasGroup, which must exist, fades to 0.4 over one
            // second.
            if (groupDm.color == Color.white)
            {
                this.SetSprite(overSprite);
            }
            else
            {
                groupImg.color = groupDm.color;

                groupImg.GetComponent<CanvasGroup>()
                    .DOFade(.4f, 1f);
            }
        }

        public virtual void GroupDeSelectAction()
        {
            if (!isGroupSelect)
                return;

            isGroupSelect = false;
            // A selected cell keeps its hover sprite after its group is cleared.
            if (!isSelected)
                SetSprite(normalSprite);
            groupImg.color = Color.white;

            groupImg.GetComponent<CanvasGroup>()
                .DOFade(0f, 1f);
        }


        public virtual void SelectAction()
        {
            if (isSelected)
                return;

            // Disabled cells are never selected.
            if (!model.enable)
                return;

            if (scaleTween != null)
            {
                // Kill(true) completes the tween, so its end scale is applied before the new tween
                // starts.
                if (scaleTween.IsPlaying())
                    scaleTween.Kill(true);
            }

            this.SetSprite(overSprite);

            // A Canvas is needed for override sorting. One left from an earlier selection is
            // destroyed and a new one is added.
            var comp = this.gameObject.GetComponent<Canvas>();
            if (comp == null)
            {
                comp = this.gameObject.AddComponent<Canvas>();
            }
            else
            {
                UnityEngine.Object.Destroy(comp);
                comp = this.gameObject.AddComponent<Canvas>();
            }

            // The sorting order is set only if the new Canvas is active and enabled. The counter
            // is read and then increased.
            if (comp && comp.isActiveAndEnabled)
            {
                comp.overrideSorting = true;
                comp.sortingOrder = sortingIndex++;
            }


            // Grows to 1.2 with an OutBack overshoot over 0.6 s.
            scaleTween = transform.DOScale(1.2f, .6f)
                .SetEase(Ease.OutBack);

            isSelected = true;
        }

        public virtual void DeselectAction()
        {
            if (!isSelected)
                return;

            if (!model.enable)
                return;

            if (scaleTween != null)
            {
                if (scaleTween.IsActive())
                {
                    if (scaleTween.IsPlaying())
                        scaleTween.Kill(true);
                }
            }

            SetSprite(normalSprite);

            scaleTween = transform
                .DOScale(1, .4f)
                .OnComplete(() => { UnityEngine.Object.Destroy(this.GetComponent<Canvas>()); });

            isSelected = false;
        }


        public void OnPointerClick(PointerEventData eventData)
        {
            // Clicks on a cell without a model, or with a disabled model, are dropped.
            if (model == null || !model.enable)
            {
                return;
            }

            if (!this.isActiveAndEnabled)
            {
                Debug.Log("active and enabled degil");
                return;
            }

            // This method does not change the selection itself; it only reports the index.
            onClick?.Invoke(model.index);
        }

        public void OnPointerDown(PointerEventData eventData)
        {
        }

        public virtual void OnPointerEnter(PointerEventData eventData)
        {
            if (isGroupSelect)
                return;

            // A selected cell already shows its hover sprite, so only unselected cells react to
            // hover.
            if (!isSelected)
                SetSprite(overSprite);
        }

        public virtual void OnPointerExit(PointerEventData eventData)
        {
            if (isGroupSelect)
                return;
            if (!isSelected)
                SetSprite(normalSprite);
        }

        public virtual void OnPointerUp(PointerEventData eventData)
        {
        }

        public virtual void ToggleAnswer(bool state)
        {
            this.trModeActive = state;

            // Disabled cells keep their sprites when the answer mode changes.
            if (model.enable)
            {
                UpdateSprites();
                SetSprite(normalSprite);
            }
        }

        /// <summary>
        /// Ignores an EbSprite without a sprite. Otherwise it sets the image height to the button
        /// height minus 12, times sprite.scale, and keeps the current width. For example, a height
        /// of 100 at scale 0.8 gives 70.4.
        /// </summary>
        protected virtual void SetSprite(EbSprite sprite)
        {
            if (sprite.sprite != null)
            {
                targetImage.sprite = sprite.sprite;

                var trm = targetImage.transform as RectTransform;
                var sd = trm.sizeDelta;
                var h = (trRect.rect.height - 12) * sprite.scale;
                trm.sizeDelta = new Vector2(sd.x, h);
            }
        }

        protected virtual void UpdateSprites()
        {
            // trModeActive picks the transliteration pair; otherwise the Arabic pair is used.
            if (trModeActive)
            {
                normalSprite = trNormalSprite;
                overSprite = trOverSprite;
            }
            else
            {
                normalSprite = arNormalSprite;
                overSprite = arOverSprite;
            }
        }

        public virtual void OnCellSizeChanged(float cellScale)
        {
            this.cellScale = cellScale;
            SetSprite(normalSprite);
        }

        void OnDestroy()
        {
            // Drops the callback and model references when the object is destroyed.
            onClick = null;
            model = null;
        }
    }
}
