/*
 * Shows one memory card as either its front or back image inside a wrapper that is rotated for
 * flips, and flies the card off its parent once its pair is found. It holds its card model, its
 * pair and the other view of that pair.
 */
using System;
using Assets.Scripts.Games.Hafiza.HafizaModel;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace Assets.Scripts.Games.Hafiza.PlayObjests
{
    public class HafizaCardView : MonoBehaviour
    {
        public Image image;
        public Image backImage;
        public RectTransform wrapperRect;
        public HafizaCardVM model;
        public HafizaCardPair pair;
        public HafizaCardView sibling;
        public RectTransform trRect;
        public bool isOpen = false;
        Sequence turnSeq;
        public Vector2 gridPosition;

        internal void InitView(Sprite sprite)
        {
            // trRect is cached here; the layout helper and MoveOutside use it, so InitView has to
            // run before them.
            this.trRect = this.transform as RectTransform;
            this.isOpen = false;
            image.sprite = sprite;
            image.preserveAspect = true;
            // Names the object after its grid order and pair index, e.g. card_4_pair_2.
            var name = $"card_{model.listOrder}_pair_{pair.index}";
            this.name = name;

            this.image.gameObject.SetActive(false);
            this.backImage.gameObject.SetActive(true);
        }

        public void TurnFrontSide()
        {
            // Set before the animation, so clicks during the flip are ignored.
            this.isOpen = true;

            if (turnSeq != null && turnSeq.IsPlaying())
            {
                // A running flip is killed without completing, and the new flip starts from the
                // current angle.
                turnSeq.Kill(false);
            }
            this.turnSeq = DOTween.Sequence();
            // Turns the wrapper edge-on in 0.4 s, swaps the visible image at that midpoint, then
            // turns it back face-on in 0.4 s.
            var end = new Vector3(0, -90, 0);
            turnSeq.Append(wrapperRect.DORotate(end, 0.4f, RotateMode.Fast).SetEase(Ease.InCubic));
            turnSeq.AppendCallback(() =>
            {
                image.gameObject.SetActive(true);
                backImage.gameObject.SetActive(false);
            });
            end = new Vector3(0, 0, 0);
            turnSeq.Append(wrapperRect.DORotate(end, 0.4f, RotateMode.Fast).SetEase(Ease.OutCubic));
        }

        public void TurnBackSide()
        {
            this.isOpen = false;
            if (turnSeq != null && turnSeq.IsPlaying())
            {
                turnSeq.Kill(false);
            }
            this.turnSeq = DOTween.Sequence();
            var end = new Vector3(0, -90, 0);
            turnSeq.Append(wrapperRect.DORotate(end, 0.4f, RotateMode.Fast).SetEase(Ease.InCubic));
            turnSeq.AppendCallback(() =>
            {
                image.gameObject.SetActive(false);
                backImage.gameObject.SetActive(true);
            });

            end = new Vector3(0, 0, 0);
            turnSeq.Append(wrapperRect.DORotate(end, 0.4f, RotateMode.Fast).SetEase(Ease.OutCubic));
        }

        public void MoveOutside()
        {
            // Spins to a random z angle of 90-359 degrees, moves to anchored position (-card
            // width, parent height + card height) over 2 s, and shrinks and fades out over 4 s.
            // The object is not destroyed and needs a CanvasGroup.
            var randomAngle = Random.Range(90, 360);
            var v3 = new Vector3(0, 0, randomAngle);
            wrapperRect.DORotate(v3, 1.7f);

            var v2 = new Vector2(0, 0);
            var parentRect = this.transform.parent as RectTransform;
            v2.y = parentRect.rect.height + wrapperRect.rect.height;
            v2.x = wrapperRect.rect.width * -1;
            this.trRect.DOAnchorPos(v2, 2f);
            this.wrapperRect.DOScale(0.3f, 4f);
            this.GetComponent<CanvasGroup>().DOFade(0, 4f);
        }
    }
}
