/*
 * Idle state that does nothing per frame. On entry it shows its animation, clears the shared
 * run-or-jump timer so the next Run or Jump restarts it at zero, and eases the scrolling to a
 * halt.
 */
using Assets.Scripts.Common.FlashToUnity;
using Assets.Scripts.Games.CaveRun.character;
using Assets.Scripts.Games.CaveRun.gameModel;
using Assets.Scripts.Games.CaveRun.gameWord;
using UnityEngine;
namespace Assets.Scripts.Games.CaveRun.stateMachine
{
    public class CaveIdleState : CaveRunBaseState
    {

        public CaveIdleState(CaveRunCharacterView _character, F2UAnimator anim) :
            base(_character, CaveRunCharState.Idle, anim)
        {


        }

        public override void Tick()
        {
        }

        public override void OnStateEnter()
        {
            base.OnStateEnter();
            CaveStateMachine.runOrJumpTimeCounter = null;
            CaveRunPlayScene.ins.parallax.StopParallax();
        }
    }
}
