/*
 * Defines a single draggable word tile for the sentence-ordering game and the event type that
 * carries it. InitView fills the label from the word model, takes correctIndex from it and creates
 * fresh down, up and drag events, which the container subscribes to afterwards. Pointer down lifts
 * the tile above its siblings and enlarges its background. Dragging moves the tile sideways by the
 * pointer delta and, when it overlaps a neighbour's buffered slot, asks the container to swap the
 * two. Pointer up shrinks the background and raises onUp. Each handler returns early while
 * CumleKurmaPlayScene.lockWordInteraction is set, and OnDrag also returns early when canDrag is
 * false.
 */
using System;
using Assets.Scripts.Common.Extensions.GameObjectExt;
using Assets.Scripts.Common.Utils;
using Assets.Scripts.Games.cumleKurma.gameModel;
using Assets.Scripts.Mdl.Media.Sound;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

namespace Assets.Scripts.Games.cumleKurma.gameObjects
{
    /// <summary>
    /// Serializable UnityEvent whose argument is the tile that raised it.
    /// </summary>
    [Serializable]
    public class CKWordEvent : UnityEngine.Events.UnityEvent<CumleKurmaWordView>
    {
    }

    public class CumleKurmaWordView : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler
    {
        /// <summary>
        /// Current slot in the row, 0 being leftmost; the container's Shift methods swap it between
        /// tiles.
        /// </summary>
        public int orderIndex;
        /// <summary>
        /// Slot where the tile belongs, taken from the model's index.
        /// </summary>
        public int correctIndex;

        public Text label;

        public Image bgImage;
        public RectTransform bgImageHolder;
        public CanvasGroup downBgImage;

        public CumleKurmaWordDm model;
        CumleKurmaWordContainer container;

        public RectTransform rectTr;

        public CKWordEvent onDown;
        public CKWordEvent onUp;
        public CKWordEvent onDrag;

        /// <summary>
        /// Cleared by the container on every tile except the held one while a drag is in progress.
        /// </summary>
        internal bool canDrag = true;
        /// <summary>
        /// True between pointer down and pointer up; RelayoutAction leaves a tile alone while it is
        /// set.
        /// </summary>
        public bool isDown;

        float startX;
        /// <summary>
        /// The x the tile is placed at or moving to; overlap tests use it instead of the animated
        /// anchoredPosition.
        /// </summary>
        internal float bufferPosX;

        public void InitView(CumleKurmaWordDm model, CumleKurmaWordContainer container)
        {
            this.container = container;
            this.rectTr = transform as RectTransform;

            this.model = model;

            var str = model.word;
            // Pads words of three characters or fewer with a space on each side, so "ve" becomes "
            // ve ".
            if (str.Length <= 3)
            {
                str = " " + str + " ";
            }

            downBgImage.alpha = 0;
            label.text = str;

            correctIndex = model.index;
            // Placeholder until the container numbers the shuffled tiles.
            orderIndex = 0;

            // These replace any events set in the inspector, so listeners must be added after this
            // call.
            onDown = new CKWordEvent();
            onUp = new CKWordEvent();
            onDrag = new CKWordEvent();

            // Updates the rect and marks its layout for rebuild, so the width fitting the new text
            // is there for the container's layout pass.
            rectTr.ForceUpdateRectTransforms();
            LayoutRebuilder.MarkLayoutForRebuild(rectTr);
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (!canDrag)
                return;

            if (CumleKurmaPlayScene.lockWordInteraction)
                return;

            Vector2 ancorPosition = rectTr.anchoredPosition;
            float dragDelta = eventData.delta.x;
            float targetXPos = ancorPosition.x + dragDelta;

            ancorPosition.x = targetXPos;
            rectTr.anchoredPosition = ancorPosition;

            // Right edge of the dragged tile after this move.
            float dragRight = (targetXPos + rectTr.rect.width);

            for (int i = 0; i < container.wordViewList.Count; i++)
            {
                var otherWordView = container.wordViewList[i];
                if (otherWordView == this) continue;

                // ownerCenter holds the neighbour's buffered left x, and ownerLeft holds that x
                // plus its width.
                float ownerCenter = otherWordView.bufferPosX;
                float ownerWidth = otherWordView.rectTr.rect.width;
                float ownerLeft = ownerCenter + ownerWidth;

                // Moving right: swap when the dragged right edge falls inside the neighbour's
                // span. A neighbour at 100 that is 60 wide, with the tile at 50 and 80 wide, gives
                // a right edge of 130, inside 100–160, so ShiftLeft runs. A zero or leftward delta
                // instead tests whether the neighbour's right edge lies within the dragged span.
                // The break limits each event to one swap.
                if (dragDelta > 0)
                {
                    if (dragRight > ownerCenter && dragRight < ownerLeft)
                    {
                        container.ShiftLeft(this, otherWordView);
                        break;
                    }
                }
                else
                {
                    if (ownerLeft > targetXPos && ownerLeft < dragRight)
                    {
                        container.ShiftRight(this, otherWordView);
                        break;
                    }
                }
            }

            onDrag.Invoke(this);
        }

        public bool IsAnimating()
        {
            return moveTween != null && moveTween.IsPlaying();
        }
        
        public void SetGridAnchorPosX(float x)
        {
            Vector2 posVec2 = rectTr.anchoredPosition;
            posVec2.x = x;
            // The tile starts 200 units up and drops to y 0 over 0.8 s with an OutBack overshoot,
            // while bufferPosX takes the final x at once.
            posVec2.y = 200;
            bufferPosX = x;
            rectTr.anchoredPosition = posVec2;
            rectTr.DOAnchorPosY(0, 0.8f).SetEase(Ease.OutBack);
        }
        
        Tweener moveTween;

        public void MovePosX(float newX, bool shake = true)
        {
            // No tween when the tile already sits at newX; bufferPosX keeps its old value in that
            // case.
            if (newX == this.ancX)
                return;

            bufferPosX = newX;

            // Kills the running slide so two tweens never drive x at once; the new one lasts 0.3
            // s.
            if (IsAnimating())
                moveTween.Kill();
            moveTween = rectTr.DOAnchorPosX(newX, 0.3f);
        }

        public float ancX
        {
            get { return rectTr.anchoredPosition.x; }
            set
            {
                var ancPos = rectTr.anchoredPosition;
                ancPos.x = value;
                rectTr.anchoredPosition = ancPos;
            }
        }

        public float rectWidth
        {
            get
            {
                float width = rectTr.rect.width;
                return width;
            }
        }

        public float ancY => rectTr.anchoredPosition.y;

        public void OnPointerDown(PointerEventData eventData)
        {
            if (CumleKurmaPlayScene.lockWordInteraction)
                return;
            isDown = true;
            startX = rectTr.anchoredPosition.x;
            onDown.Invoke(this);
            // As the last sibling, the held tile draws over the others.
            transform.SetSiblingIndex(container.transform.childCount - 1);

            // The background grows to 1.15 × 1.3 over 0.7 s and the overlay fades in over 0.5 s;
            // pointer up reverses both.
            bgImageHolder.DOScale(new Vector3(1.15f, 1.3f, 1f), 0.7f);
            downBgImage.DOFade(1, 0.5f);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            if (CumleKurmaPlayScene.lockWordInteraction)
                return;

            isDown = false;
            // Stops any slide so the tile stays where it was dropped until the container's
            // relayout moves it.
            if (IsAnimating())
                moveTween.Kill();
            bgImageHolder.DOScale(new Vector3(1f, 1f, 1f), 0.7f);
            downBgImage.DOFade(0, 0.5f);
            onUp.Invoke(this);
        }
    }
}
