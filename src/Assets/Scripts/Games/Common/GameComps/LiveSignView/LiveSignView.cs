/*
 * A single life icon. HideSign runs a 2 s sequence on frontImg: a 0.4 s scale tween to 1, a 1.2 s
 * drain of its fill amount to zero, then another 0.4 s scale tween to 1.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Games.Common.GameComps.LiveSignView
{
    public class LiveSignView : MonoBehaviour
    {
        public Image frontImg;

        private void Start()
        {
            
        }

        public void HideSign()
        {
            var sequence = DOTween.Sequence();
            sequence.Append(frontImg.transform.DOScale(1f, 0.4f));
            sequence.Append(frontImg.DOFillAmount(0f, 1.2f));
            sequence.Append(frontImg.transform.DOScale(1f, 0.4f));
            
            

        }
    }

}
