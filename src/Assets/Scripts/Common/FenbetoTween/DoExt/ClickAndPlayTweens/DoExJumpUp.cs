/*
 * On click, plays a DOTween sequence that lifts the object by jumpDelta and drops it back to the
 * height recorded in Start, while a scale shake runs across both moves. A click during playback
 * kills the running sequence where it stands and starts a new one.
 */
using UnityEngine;
using DG.Tweening;

namespace Assets.Scripts.Common.FenbetoTween.DoExt.ClickAndPlayTweens
{
    [RequireComponent(typeof(BoxCollider2D))]
    public class DoExJumpUp : MonoBehaviour
    {
        public float jumpDelta = 2f;
        public float duration = 0.5f;
        public float strength = 0.2f;
        public int vibrato = 1;
        public float randomness = 100;
        public bool fadeOut = true;

        private Vector3 initialPos;
        Sequence sequence;

        void Start()
        {
            initialPos = this.transform.localPosition;
        }

        void OnMouseDown()
        {
            // The target comes from the current height, so a click mid-jump goes higher. For
            // example, at y 1.5 with jumpDelta 2 the target is 3.5, yet the fall still returns to
            // the height recorded in Start.
            var jumpTo = this.transform.localPosition.y + jumpDelta;
            if (sequence != null && sequence.IsPlaying())
            {
                // Passing false means the object is left where it is instead of being sent to the
                // tween's end values.
                sequence.Kill(false);
            }



            sequence = DOTween.Sequence();

            var jump1 = this.transform.DOLocalMoveY(jumpTo, duration, false).SetEase(Ease.OutQuad);
            sequence.Append(jump1);


            var jump2 = this.transform.DOLocalMoveY(initialPos.y, duration, false).SetEase(Ease.InCubic);
            sequence.Append(jump2);

            var tween3 = this.transform.DOShakeScale(duration * 2, strength, vibrato, randomness, fadeOut).SetEase(Ease.InOutElastic);
            // Inserted at time 0 with twice the duration, so the shake covers both moves: 0.5 s up
            // plus 0.5 s down is 1 s.
            sequence.Insert(0, tween3);
        }


    }
}
