/*
 * On each pointer down over a UI element, restarts a scale shake. It kills tweens targeting this
 * component, stops any playing sequence where it stands, and builds a new sequence that shakes the
 * scale for twice the duration.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Assets.Scripts.Common.FenbetoTween.DoExt.UITweens
{
    public class DoExCanvasShakeScale : MonoBehaviour, IPointerDownHandler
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

        public void OnPointerDown(PointerEventData eventData)
        {
            var cPosY = this.transform.localPosition.y;
            var to = cPosY + jumpDelta;

            // This kills only tweens whose target is this component; the transform tweens built
            // here have the transform as their target.
            DOTween.Kill(this, false);
            if (sequence != null && sequence.IsPlaying())
            {
                sequence.Kill(false);
            }

            sequence = DOTween.Sequence();

            var tween3 = this.transform.DOShakeScale(duration * 2, strength, vibrato, randomness, fadeOut).SetEase(Ease.InOutElastic);
            // With duration 0.5 the shake lasts 1 second and starts at the sequence's beginning.
            sequence.Insert(0, tween3);
        }
    }
}
