/*
 * Fast-running state that starts the shared run-or-jump time counter on entry and has no per-tick
 * work.
 */
using Assets.Scripts.Common.FlashToUnity;
using Assets.Scripts.Games.CaveRun.character;
using Assets.Scripts.Games.CaveRun.gameModel;
using UnityEngine;

namespace Assets.Scripts.Games.CaveRun.stateMachine
{
    public class CaveFastRuningState : CaveRunBaseState
    {
        public CaveFastRuningState(CaveRunCharacterView _character, F2UAnimator _anim) : base(_character, CaveRunCharState.RunFast, _anim)
        {
        }

        public override void OnStateEnter()
        {
            base.OnStateEnter();
            // The counter is started only when it is unset, so a count already running carries
            // over and is not reset to zero.
            if (!CaveStateMachine.runOrJumpTimeCounter.HasValue)
            {
                CaveStateMachine.runOrJumpTimeCounter = 0;
            }
        }

        public override void Tick()
        {
        }
    }
}
