/*
 * Drives one answer cell in a two-by-two grid of quiz options. SetContent (image options) or
 * InitTextFields (text options) clears the correct and wrong signs, sets the A to D order letter,
 * and starts PlayHideAndShowAnim. That animation slides the cell off its side of the page, swaps
 * in the new letter image while the cell is out of sight, and then slides it to its grid position
 * in MoveInitialPos. WrongClickAction and CorrectClickAction show the matching sign with a shake.
 */
using System;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Lms.Elifba.EbQuiz
{
    public class EbQuizOptionView : MonoBehaviour
    {
        /// <summary>
        /// Taken from localPosition in Start and later replaced in MoveInitialPos by the cell's
        /// target anchored position.
        /// </summary>
        public Vector3 initialPos { get; private set; }

        private RectTransform targetRect;
        public GameObject signHolder;
        public Image correctImg;
        public Image wrongImg;

        private Assets.Scripts.Common.CommonUI.UIComps.FenbetoCanvasRect canvasComp;

        Sequence sequence;
        public Image letterImage;
        public int optIndex;
        private EbSprite letterSprite;
        public int colIndex;
        public int rowIndex;
        public int cellIndex;
        public bool isCorrectOpt;
        private CanvasGroup cg;
        public Text trText;
        public Text arText;
        public RectTransform leftOrderSignHolder;
        public RectTransform rightOrderSignHolder;
        public TextMeshProUGUI orderLetterLabel;

        void Awake()
        {
            targetRect = GetComponent<RectTransform>();
            if (trText)
            {
                trText.gameObject.SetActive(false);
            }

            if (arText)
            {
                arText.gameObject.SetActive(false);
            }
        }

        void Start()
        {
            signHolder.SetActive(false);
            initialPos = transform.localPosition;
            letterImage.gameObject.SetActive(false);
            cg = GetComponent<CanvasGroup>();
        }

        public void SetContent(int optIndex, EbSprite letterSprite)
        {
            ClearButton();
            this.optIndex = optIndex;
            this.letterSprite = letterSprite;
            SetOrderLetter(optIndex);
            // An image option shows no text, so a text left from an earlier question is hidden.
            if (arText)
            {
                arText.gameObject.SetActive(false);
            }

            if (trText)
            {
                trText.gameObject.SetActive(false);
            }
            PlayHideAndShowAnim();
        }

        /// <summary>
        /// Even indexes use the left order holder and odd ones the right; the other holder is
        /// deactivated, and this method never reactivates one. The letter is picked from A to D by
        /// index, so the index must be 0 to 3.
        /// </summary>
        void SetOrderLetter(int index)
        {
            if (leftOrderSignHolder)
            {
                if (index % 2 == 0)
                {
                    rightOrderSignHolder.gameObject.SetActive(false);
                    orderLetterLabel = leftOrderSignHolder.GetComponentInChildren<TextMeshProUGUI>();
                }
                else
                {
                    leftOrderSignHolder.gameObject.SetActive(false);
                    orderLetterLabel = rightOrderSignHolder.GetComponentInChildren<TextMeshProUGUI>();
                }
            }

            if (orderLetterLabel)
            {
                Debug.Log("order index " + index);
                string[] options = new string[] {"A", "B", "C", "D"};
                orderLetterLabel.text = options[index];
            }
        }

        public void ClearButton()
        {
            signHolder.SetActive(false);
            correctImg.gameObject.SetActive(false);
            wrongImg.gameObject.SetActive(false);
        }

        /// <summary>
        /// The width is capped at half the page minus 60: with pageSize.x 800 the cap is 340.
        /// Column 0 sits to the left and row 1 below, each offset by half the cell plus 15. A 300
        /// by 200 cell in column 0, row 1 goes to (-165, -115).
        /// </summary>
        public void MoveInitialPos()
        {
            var parent = parentRect;
            float x = 0;
            float y = 0;
            float sepY = 15;
            float sepX = 15;
            var pageSize = ElifbaPageManagerScene.pageSize;
            var w = targetRect.rect.width;

            if (w > (pageSize.x / 2 - 4 * sepX))
            {
                var s = targetRect.sizeDelta;
                targetRect.sizeDelta = new Vector2(pageSize.x / 2 - 4 * sepX, s.y);
                w = targetRect.rect.width;
            }

            var hw = w / 2;
            var hh = targetRect.rect.height / 2;

            if (colIndex == 0)
            {
                x = (-1 * hw - sepX);
            }
            else
            {
                x = (hw + sepX);
            }

            if (rowIndex == 1)
            {
                y = (-1 * hh - sepY);
            }
            else
            {
                y = (hh + sepY);
            }

            y += 0;

            initialPos = new Vector3(x, y, 0);

            // A new sequence is created for each move and the move is appended to it.
            sequence = DOTween.Sequence();
            sequence.Append(targetRect.DOAnchorPos(new Vector2(x, y), .8f).SetEase(Ease.OutQuad));
        }

        internal void WrongClickAction()
        {
            signHolder.SetActive(true);
            correctImg.gameObject.SetActive(false);
            wrongImg.gameObject.SetActive(true);
            signHolder.transform.DOShakeScale(1f, .3f, 3, 90, true);
        }

        internal void CorrectClickAction()
        {
            signHolder.SetActive(true);
            correctImg.gameObject.SetActive(true);
            wrongImg.gameObject.SetActive(false);
            signHolder.transform.DOShakeScale(1f, .3f, 3, 90, true);
        }

        /// <summary>
        /// For the first second, the cell spins toward 780 degrees while shrinking to 0.1. For the
        /// next second, it spins back to 0 and grows back to full size.
        /// </summary>
        public void PlayRotateTween()
        {
            var seq = DOTween.Sequence();
            seq.Insert(0, targetRect.DORotate(new Vector3(0f, 0f, 780f), 1f, RotateMode.FastBeyond360));
            seq.Insert(0, targetRect.DOScale(new Vector3(.1f, .1f, .1f), 1f));
            seq.Insert(1, targetRect.DORotate(new Vector3(0f, 0f, 0f), 1f, RotateMode.FastBeyond360));
            seq.Insert(1, targetRect.DOScale(new Vector3(1f, 1f, 1f), 1f));
        }

        /// <summary>
        /// Slides the cell just past its column's page edge by half its own width: with pageSize.x
        /// 800 and width 300, column 0 moves to x = -550.
        /// </summary>
        public void PlayHideAnim(Action completeAction = null)
        {
            var w = targetRect.rect.width / 2;
            var hh = targetRect.rect.height / 2;
            var pageSize = ElifbaPageManagerScene.pageSize;
            float x = 0;
            if (colIndex == 0)
            {
                x = (-1 * pageSize.x / 2 - w);
            }
            else
            {
                x = (pageSize.x / 2 + w);
            }

            targetRect.DOAnchorPosX(x, .8F, false).SetEase(Ease.OutQuad)
                .OnComplete(() =>
                {
                    if (completeAction != null)
                    {
                        completeAction();
                    }
                });
        }

        /// <summary>
        /// The image swap runs while the cell is off screen. It reads the letterSprite last stored
        /// by SetContent, since InitTextFields does not change it.
        /// </summary>
        public void PlayHideAndShowAnim()
        {
            Action completeAction = () =>
            {
                if (letterSprite.sprite != null)
                {
                    letterImage.gameObject.SetActive(true);
                    var scale = (float) letterSprite.scale;
                    letterImage.sprite = letterSprite.sprite;
                    letterImage.preserveAspect = true;
                    letterImage.transform.localScale = new Vector3(scale, scale, scale);
                }
                else
                {
                    letterImage.gameObject.SetActive(false);
                }

                MoveInitialPos();
            };

            PlayHideAnim(completeAction);
        }

        public RectTransform parentRect
        {
            get { return transform.parent as RectTransform; }
        }

        /// <summary>
        /// When an option has both texts, arText is shown and trText stays hidden.
        /// </summary>
        public void InitTextFields(int i, EbQuizOptDm opt)
        {
            ClearButton();
            optIndex = i;
            SetOrderLetter(i);

            if (arText)
            {
                arText.gameObject.SetActive(false);
            }

            if (trText)
            {
                trText.gameObject.SetActive(false);
            }

            if (opt.arText != null && arText)
            {
                arText.gameObject.SetActive(true);
                arText.text = ArabicSupport.ArabicFixer.Fix(opt.arText.Trim());
            }
            else if (opt.trText != null && trText)
            {
                trText.gameObject.SetActive(true);
                trText.text = opt.trText.Trim();
            }

            PlayHideAndShowAnim();
        }
    }
}
