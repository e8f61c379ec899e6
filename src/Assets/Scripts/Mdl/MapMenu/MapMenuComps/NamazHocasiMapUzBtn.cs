/*
 * Shown only when LangDm.IsUz is true; otherwise it shows trBtnRef and deactivates itself. Builds
 * a DOTween sequence that waits, fades two lights in, waits, fades them out, and restarts when it
 * completes. OnDestroy kills the sequence and the fades.
 */
using DG.Tweening;
using UnityEngine;

namespace Assets.Scripts.Mdl.MapMenu.MapMenuComps
{
    public class NamazHocasiMapUzBtn : MonoBehaviour
    {
        public float waitingDuration = 1f;
        public float animDuration = 1f;
        public GameObject trBtnRef;
        public SpriteRenderer whiteLight;
        public SpriteRenderer yellowLight;
        public bool allowAnimate;
        /// <summary>
        /// Copied from the public fields in Awake; the sequence reads the public fields directly.
        /// </summary>
        float waitingTime = 1f;
        float animTime = 1f;
        Sequence loopSeq;
        void Awake()
        {
            waitingTime = waitingDuration;
            animTime = animDuration;
        }
        void Start()
        {
            if (global::App.Dm.LangDm.IsUz)
            {
                trBtnRef.gameObject.SetActive(false);
                InitComp();
            }
            else
            {
                trBtnRef.gameObject.SetActive(true);
                this.gameObject.SetActive(false);
            }
        }

        private void InitComp()
        {
            var seq = DOTween.Sequence();
            loopSeq = seq;
            // The fades start from callbacks and are not part of the sequence's length, so one
            // cycle is two waits. For example, 1 s plus 1 s gives 2 s.
            seq.AppendInterval(waitingDuration);
            seq.AppendCallback(() =>
            {
                whiteLight.DOFade(0.8f, animDuration);
                yellowLight.DOFade(1, animDuration);
            });
            seq.AppendInterval(waitingDuration);
            seq.AppendCallback(() =>
            {
                whiteLight.DOFade(0, animDuration);
                yellowLight.DOFade(0, animDuration);
            });
            // Restarting on completion makes the cycle repeat until it is killed.
            seq.OnComplete(() =>
            {
                seq.Restart(true, -1);
            });
        }

        void OnDestroy()
        {
            // loopSeq stays null in the non-Uz branch, so there is nothing to kill.
            if (loopSeq != null)
            {
                loopSeq.Kill();
                whiteLight.DOKill();
                yellowLight.DOKill();
            }
        }
    }
}
