/*
 * Ice-hit variant of the shared hit behavior using the "slip" sound; its enter and exit overrides
 * only call the base, so it acts like the base hit state.
 */
using UnityEngine;
using Assets.Scripts.Common.FlashToUnity;
using Assets.Scripts.Games.CaveRun.character;
using Assets.Scripts.Games.CaveRun.gameModel;
namespace Assets.Scripts.Games.CaveRun.stateMachine
{
    public class CaveHitIceState : CaveHitBaseState
    {
        public CaveHitIceState(CaveRunCharacterView _character, F2UAnimator _anim) : base(_character, CaveRunCharState.HitIce, _anim, "slip")
        {
        }

        public override void OnStateEnter()
        {
            base.OnStateEnter();
        }

        public override void OnStateExit()
        {
            base.OnStateExit();
        }
    }
}
