/*
 * Countdown timer drawn as a fill bar that warns when time runs low. On each frame the fill tweens
 * toward the remaining fraction of startSecond. On each reported tick TickAction compares
 * totalSecond with minWarningTime. Below it, the looping tick_tac_0 sound plays, the clock icon's
 * shake animation turns on and the bar tweens to endColor; at or above it, these are undone. Pause
 * stops the warning sound and the shake but leaves the colour as it is.
 */
using Assets.Scripts.Mdl.Media.Sound;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Games.Common.GameComps.GameTimers
{
    public class GameBackwardTimerVertical : GameBackwardTimerBase
    {
        public Image clockIcon;
        public Image progressImage;
        private bool isShaking;
        public float minWarningTime = 10f;

        public float progressRatio { get; private set; }

        public Color startColor;
        public Color endColor;
        public bool onColorTween = false;

        protected override void Update()
        {
            base.Update();

            // Uses bufferSecond, not the reported totalSecond, so the bar moves smoothly; for
            // example, 12 s left of 30 gives a ratio of 0.4.
            var progress = bufferSecond / startSecond;
            ProgressView(progress);
        }
        
        private GmEffectPlayer _sfx;
        
        /// <summary>
        /// Created on first access under this transform. The warning branch of TickAction goes
        /// through this property, while the other branch checks _sfx directly so that no player is
        /// created just to be stopped.
        /// </summary>
        protected GmEffectPlayer sfx
        {
            get
            {
                if (_sfx == null)
                {
                    _sfx = GmEffectPlayer.CreateInstance(transform);
                }

                return _sfx;
            }
        }
        
        protected override void DerivedStart()
        {
            base.DerivedStart();
            // Captured before the first TickAction, so the colour set on the image is what the
            // timer restores when leaving the warning range.
            startColor = progressImage.color;
        }

        protected override void TickAction()
        {
            base.TickAction();
            if (totalSecond < minWarningTime)
            {
                // The loop starts only when nothing is playing or a different effect is playing,
                // so repeated ticks do not restart it.
                if (!sfx.IsPlaying() || sfx.currEffectName != "tick_tac_0")
                {
                    sfx.Play("tick_tac_0", looping: true);
                }
                PlayShakeAnim();
                // onColorTween ensures the 1 s colour tween starts only once per warning period.
                if (!onColorTween)
                {
                    onColorTween = true;
                    progressImage.DOColor(endColor, 1f);
                }
            }
            else
            {
                if (_sfx)
                {
                    if (_sfx.IsPlaying() && _sfx.currEffectName == "tick_tac_0")
                    {
                        _sfx.Stop();
                    }
                }
                StopShakeAnim();
                if (onColorTween)
                {
                    // The colour snaps back at once, with no tween.
                    progressImage.color = startColor;
                    onColorTween = false;
                }
            }
        }

        public override void Pause()
        {
            base.Pause();
            if (sfx.IsPlaying() && sfx.currEffectName == "tick_tac_0")
            {
                sfx.Stop();
            }
            StopShakeAnim();
        }

        private void ProgressView(float ratio)
        {
            progressImage.DOFillAmount(ratio, 0.4f);
            progressRatio = ratio;
        }

        public void PlayShakeAnim()
        {
            // isShaking keeps the Animator's shake flag from being set again on every tick.
            if (!isShaking)
            {
                isShaking = true;
                clockIcon.GetComponent<Animator>().SetBool("shake",true);
            }
            
        }
        public void StopShakeAnim()
        {
            if (isShaking)
            {
                isShaking = false;
                clockIcon.GetComponent<Animator>().SetBool("shake",false);
            }
        }
    }
}
