/*
 * Running state. Entry sets the scroll speed to the running value, which stops any ease-out, and
 * starts the shared run-or-jump timer if it was cleared. Tick replays a footstep sound in step
 * with the animation, advances the timer, and moves to RunFast when AllowFastRun permits.
 */
using Assets.Scripts.Common.FlashToUnity;
using Assets.Scripts.Games.CaveRun.character;
using Assets.Scripts.Games.CaveRun.gameModel;
using Assets.Scripts.Games.CaveRun.gameWord;
using UnityEngine;
namespace Assets.Scripts.Games.CaveRun.stateMachine
{
    public class CaveRunningState : CaveRunBaseState
    {
        public bool _stepSoundLeft;
        public bool _stepSoundRight;
        public AudioSource runningAudio;
        float runTime;
        public CaveRunningState(CaveRunCharacterView _character, F2UAnimator _anim) :
            base(_character, CaveRunCharState.Run, _anim)
        {

        }

        public override void OnStateEnter()
        {
            base.OnStateEnter();
            this.runTime = 0;
            // The footstep source is created once and reused on later entries.
            if (!runningAudio)
            {

                string clipName = "Footstep_Gravel_3";
                clipName = "step";
                runningAudio = CaveRunPlayScene.ins.caveSfx.CreateSingelClipSource(clipName);
                runningAudio.volume = 0.9f;
            }
            if (!CaveStateMachine.runOrJumpTimeCounter.HasValue)
            {
                CaveStateMachine.runOrJumpTimeCounter = 0;
            }
            CaveRunPlayScene.ins.parallax.SetInitialRunningSpeed();
        }

        public override void Tick()
        {

            int index = anim.currentFrameIndex;
            // A step plays only when the source's position is 0 or past 0.7 s and the animation
            // frame index is above 5; each play rewinds the source first.
            if (runningAudio.time == 0 || runningAudio.time > 0.7)
            {
                if (index > 5)
                {
                    _stepSoundLeft = true;
                    runningAudio.time = 0;
                    runningAudio.Play();
                }
                else if (index > 20)
                {
                    _stepSoundRight = true;
                    runningAudio.time = 0;
                    runningAudio.Play();
                }

            }
            // The step flags clear on the last animation frame, before the loop restarts.
            if (index > anim.frameCount - 2)
            {
                _stepSoundLeft = false;
                _stepSoundRight = false;
            }
            // The addition on a nullable value stays null if the timer was cleared, but entry sets
            // the timer whenever it is null.
            CaveStateMachine.runOrJumpTimeCounter += Time.deltaTime;
            this.runTime += Time.deltaTime;
            if (CaveStateMachine.AllowFastRun())
            {
                this.character.SetState(CaveRunCharState.RunFast);
            }
        }
    }
}
