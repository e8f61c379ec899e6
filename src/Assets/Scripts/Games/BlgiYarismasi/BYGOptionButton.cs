/*
 * Lays out one of four answer buttons in two columns, picking the column from the GameObject name:
 * OptA and OptC go left and the rest go right. It gives the button a hidden sign image and parks
 * it off screen. The Move methods append tweens to the DOTween sequence that MoveOutside(true)
 * creates, so that call comes before them.
 */
using Assets.Scripts.Common.CommonUI.UIComps;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Games.BlgiYarismasi
{
    public class BYGOptionButton : MonoBehaviour
    {
        private RectTransform targetRect;
        private GameObject signHolder;
        private Image signImg;
        internal int index; 
        private Sequence sequence; 
        
        public Vector3 initialPos { get; private set; }

        private void Awake()
        {
            
        }

        private void Start()
        {
            targetRect = GetComponent<RectTransform>();
            // cScale is the gap unit: the margin at each screen edge and half the gap between the
            // columns.
            float cScale = 14 * xScale;

            // At a screen width of 1080 and a scale of 1, optWidth is 540 - 28 = 512, and the
            // buttons are centred at ±270. That spans 14 to 526 on each side, leaving 14 at each
            // edge and 28 in the middle.
            float optWidth = Screen.width/2f * xScale - 2 * cScale;
            float anchoredPosX = 0;
            if (name == "OptA" || name == "OptC")
            {
                anchoredPosX = -optWidth / 2 - cScale;
            }
            else
            {
                anchoredPosX = optWidth / 2 + cScale;
            }
            
            targetRect.anchoredPosition = new Vector2(anchoredPosX, targetRect.anchoredPosition.y);
            targetRect.sizeDelta = new Vector2(optWidth, targetRect.sizeDelta.y);
            targetRect.ForceUpdateRectTransforms();

            signHolder = new GameObject();
            signHolder.name = "opt_sign";
            signHolder.transform.SetParent(transform, false);
            // The sign sits 40 units in from the button's half-width and half-height offsets.
            signHolder.transform.localPosition = new Vector3(optWidth/2-40 , targetRect.sizeDelta.y/2-40);
            signImg = signHolder.AddComponent<Image>();
            signHolder.SetActive(false);
            
            // The resting position is recorded after layout and before the button is moved out;
            // the later Move methods target it.
            initialPos = transform.localPosition;

            // Without a tween the button jumps off screen at once, and no sequence is created.
            MoveOutside(false);

        }

        public void AddSign(Sprite sprite)
        {
            signImg.sprite = sprite;
            signHolder.SetActive(true);
            // Fades the sign's alpha to 1 over one second while its scale shakes.
            DOTween.ToAlpha(() => signImg.color, x => signImg.color = x, 1, 1);
            signHolder.transform.DOShakeScale(1f, 0.3f, 3);
        }
        
        public void AddWrongSign()
        {
        }

        public void ClearButton()
        {
            signHolder.SetActive(false);
        }

        public void MoveInitialPos()
        {
            sequence.Append(transform.DOLocalMove(initialPos, 0.8f).SetEase(Ease.OutQuad));
        }
        
        
        public void MoveMiddle()
        {
            // 70 units below the resting position.
            Vector3 targetPos = new Vector3(initialPos.x, initialPos.y-70, initialPos.z); 
            sequence.Append(transform.DOLocalMove(targetPos, 0.8f).SetEase(Ease.OutQuad));
        }

        internal void MoveBottomMiddle()
        {
            // x of 0 centres the button horizontally at its resting height.
            Vector3 targetPos = new Vector3(0, initialPos.y, initialPos.z); 
            sequence.Append(transform.DOLocalMove(targetPos, 0.8f).SetEase(Ease.OutQuad));
        }

        internal void MoveOutside(bool useTween = true)
        {
            // Killing the old sequence stops earlier tweens from fighting the new move.
            if (sequence != null)
            {
                sequence.Kill();
                sequence = null;
            }

            if (useTween) sequence = DOTween.Sequence();

            float outPosX = 0;
            if (name == "OptA" || name == "OptC")
            {
                // Half the scaled screen width plus half the button puts it just past the edge.
                // With width 1080, scale 1 and button width 512, that is -540 - 256 = -796.
                outPosX = -xScale * Screen.width * 0.5f - targetRect.rect.width/2;
            }
            else
            {
                outPosX = xScale * Screen.width * 0.5f + targetRect.rect.width/2;
            }
            
            if(useTween) sequence.Append(targetRect.DOAnchorPosX(outPosX, 0.6f));
            else
            {
                var pos = targetRect.anchoredPosition;
                pos.x = outPosX;
                targetRect.anchoredPosition = pos;
            }
        }

        private float xScale
        {
            get
            {
                return FenbetoCanvasRect.GetScale("gm_by");
            } 
        }
    }
}
