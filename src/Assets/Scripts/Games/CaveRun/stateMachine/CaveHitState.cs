/*
 * Common hit reaction: passes the HitCommon state, its animator and the "hit" name to
 * CaveHitBaseState, and its entry adds nothing to the base behaviour.
 */
using Assets.Scripts.Common.FlashToUnity;
using Assets.Scripts.Games.CaveRun.character;
using Assets.Scripts.Games.CaveRun.gameModel;
using Assets.Scripts.Games.CaveRun.gameWord;
using UnityEngine;
namespace Assets.Scripts.Games.CaveRun.stateMachine
{
    public class CaveHitState : CaveHitBaseState
    {

        public CaveHitState(CaveRunCharacterView _character, F2UAnimator _anim)
            : base(_character, CaveRunCharState.HitCommon, _anim, "hit")
        {
        }

        public override void OnStateEnter()
        {
            base.OnStateEnter();


        }


    }
}
