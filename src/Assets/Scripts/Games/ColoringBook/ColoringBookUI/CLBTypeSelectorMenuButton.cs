/*
 * Button that wobbles when pressed: a linear rotation to +2 degrees, then to -2 degrees, then back
 * to 0.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts.Games.ColoringBook.ColoringBookUI
{
    public class CLBTypeSelectorMenuButton : Button
    {

        public override void OnPointerDown(PointerEventData eventData)
        {
            base.OnPointerDown(eventData);

            var rt = transform as RectTransform;
            var seq = DOTween.Sequence();

            // The steps take 0.35 s, 0.7 s and 0.35 s, 1.4 s in all; the middle step takes twice
            // as long because it turns through twice the angle.
            float time = 0.35f;
            float angle = 2f;

            seq.Append(rt.DORotate(new Vector3(0, 0, angle), time).SetEase(Ease.Linear));
            seq.Append(rt.DORotate(new Vector3(0, 0, -angle), 2 * time).SetEase(Ease.Linear));
            seq.Append(rt.DORotate(new Vector3(0, 0, 0), time).SetEase(Ease.Linear));

        }

        public override void OnPointerUp(PointerEventData eventData)
        {
            base.OnPointerUp(eventData);
        }
    }
}
