/*
 * Shows the current question's category as a title with its description or full text, sliding the
 * panel with DOTween. SetModel must come before ShowPanel, which reads the stored question. A
 * visible panel slides out when a new model arrives.
 */
using Assets.Scripts.Games.cumleKurma.gameModel;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Games.cumleKurma.gameObjects
{

    public class CumleKurmaInfoContainer : MonoBehaviour
    {
        public Text textField;
        public Text titleField;
        public RectTransform holderRect;
        private float showPosY = -37.5f, hidePosY = 310f;

        private CumleKurmaQuestionDm questionDm;
        private Tweener moveTween;

        void Start()
        {
            SetHidePos();
        }

        void SetHidePos()
        {
            this.gameObject.SetActive(false);
            Vector2 tPos = holderRect.anchoredPosition;
            tPos.y = -37.4f;
            holderRect.anchoredPosition = tPos;
        }

        public void SetModel(CumleKurmaQuestionDm questionDm)
        {
            var desc = questionDm.description;
            if (this.gameObject.activeSelf)
            {
                this.HidePanel();
            }
           
            this.questionDm = questionDm;
        }

        public void HidePanel()
        {
            // Killing the running tween first keeps a pending show from fighting the hide.
            ClearMoveTween();
            this.moveTween = holderRect.DOAnchorPosY(hidePosY, 1f).OnComplete(() =>
            {
                this.gameObject.SetActive(false);
            });
        }

        void ClearMoveTween()
        {
            if (this.moveTween != null)
            {
                this.moveTween.Kill();
            }
        }

        public void ShowPanel()
        {
           

            // Kill drops a running hide's OnComplete, so the panel isn't deactivated just after
            // being shown.
            this.ClearMoveTween();
            if (this.questionDm.HasDesc())
            {
                this.textField.text = this.questionDm.GetNormalizedDescText();
            }
            else
            {
                this.textField.text = this.questionDm.GetFullQuestionText();
            }
            // catName is set when CumleKurmaLevelManager flattens the data, so a question that
            // skipped that step has none here.
            this.titleField.text = this.questionDm.catName.ToUpperInvariant();
            this.gameObject.SetActive(true);
            this.moveTween = holderRect.DOAnchorPosY(showPosY, 1f).SetEase(Ease.OutBack).OnComplete(() =>
            {
               
            });
        }
    }
}
