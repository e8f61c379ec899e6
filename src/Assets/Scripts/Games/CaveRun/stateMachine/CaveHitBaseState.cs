/*
 * Shared hit state: on entry it plays its own sound, clears the shared run-or-jump counter and
 * starts a 0.8 s timeout. Tick counts the timeout down and sends the character back to Run once it
 * drops below zero. Each re-entry while hit adds 0.3 s.
 */
using Assets.Scripts.Common.FlashToUnity;
using Assets.Scripts.Games.CaveRun.character;
using Assets.Scripts.Games.CaveRun.gameModel;
using UnityEngine;

namespace Assets.Scripts.Games.CaveRun.stateMachine
{
    public class CaveHitBaseState : CaveRunBaseState
    {
        string hitSoundName;
        float timeOut;
        AudioSource _audio;
        protected float timeOutStartVal = 0.8f;

        public CaveHitBaseState(CaveRunCharacterView _character, CaveRunCharState _state, F2UAnimator _anim, string _hitSoundName) : base(_character, _state, _anim)
        {
            hitSoundName = _hitSoundName;
            // A hit character cannot jump until the timeout ends.
            this.exludeNextStates.Add(CaveRunCharState.Jump);
        }

        public override void OnStateEnter()
        {
            base.OnStateEnter();
            this.timeOut = timeOutStartVal;

            // The audio source is made once per state object and reused for later hits.
            if (_audio == null)
            {
                this._audio = this.caveSfx.CreateSingelClipSource(hitSoundName);
            }

            CaveStateMachine.runOrJumpTimeCounter = null;
            this._audio.Play();
        }

        public override void OnTryReEnter()
        {
            base.OnTryReEnter();
            // Example: with 0.5 s left, another hit raises the remaining time to 0.8 s.
            this.timeOut += 0.3f;
        }

        public override void Tick()
        {
            this.timeOut -= Time.deltaTime;
            if (this.timeOut < 0)
            {
                this.character.SetState(CaveRunCharState.Run);
            }
        }
    }
}
