/*
 * Falling state of the character: it bars moves to fast running, to any hit state and to a jump,
 * clears the shared run-or-jump time counter on entry and does no work per tick.
 */
using Assets.Scripts.Common.FlashToUnity;
using Assets.Scripts.Games.CaveRun.character;
using Assets.Scripts.Games.CaveRun.gameModel;
using UnityEngine;

namespace Assets.Scripts.Games.CaveRun.stateMachine
{
    public class CaveFallingState : CaveRunBaseState
    {
        public CaveFallingState(CaveRunCharacterView _character, F2UAnimator _anim) : base(_character, CaveRunCharState.Fall, _anim)
        {
            exludeNextStates.Add(CaveRunCharState.RunFast);
            exludeNextStates.Add(CaveRunCharState.HitCommon);
            exludeNextStates.Add(CaveRunCharState.HitFire);
            exludeNextStates.Add(CaveRunCharState.HitIce);
            exludeNextStates.Add(CaveRunCharState.Jump);
        }

        public override void OnStateEnter()
        {
            base.OnStateEnter();
            // With the counter cleared, a later fast run starts counting from zero again.
            CaveStateMachine.runOrJumpTimeCounter = null;
        }

        public override void Tick()
        {
        }
    }
}
