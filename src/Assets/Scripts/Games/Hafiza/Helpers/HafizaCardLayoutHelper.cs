/*
 * Plays the intro for a freshly built grid: each card starts at a random spot near the holder's
 * center and eases back to its grid position while untwisting from a random tilt.
 */
using System.Collections.Generic;
using Assets.Scripts.Common.CommonUI.UIComps;
using Assets.Scripts.Games.Hafiza.PlayObjests;
using DG.Tweening;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Assets.Scripts.Games.Hafiza.Helpers
{
    public class HafizaCardLayoutHelper
    {
        public void PlayShuffleAnimation(List<HafizaCardView> cardViewList,
                                         FenbetoFixedUIGrid cardsHolder)
        {
            var holderRect = cardsHolder.rectTransform;
            var centerX = holderRect.rect.width / 2;
            var centerY = holderRect.rect.height / 2;
            var halfCellWidth = cardsHolder.cellWidth / 2;
            var halfCellHeight = cardsHolder.cellHeight / 2;
            var startX = centerX - halfCellWidth;
            var startY = centerY - halfCellHeight;
            var range = cardsHolder.cellHeight;
            foreach (var cardView in cardViewList)
            {
                var x = Random.Range(startX - range, startX + range);
                var y = Random.Range(startY - range, startY + range);

                // Example: a 600x400 holder with 100x120 cells gives a start of (250,140), with x
                // in 130..370 and y in 20..260.
                cardView.gridPosition = cardView.trRect.anchoredPosition;
                cardView.trRect.anchoredPosition = new Vector2(x, y);

                cardView.trRect.DOAnchorPos(cardView.gridPosition, 1.95f).SetEase(Ease.OutBack);

                // Zeroing x and y keeps only a tilt about the screen's z axis.
                var q = Random.rotation;
                q.x = q.y = 0;
                cardView.wrapperRect.rotation = q;
                cardView.wrapperRect.DORotate(new Vector3(0, 0, 0), 1.82f);
            }
        }
    }
}
