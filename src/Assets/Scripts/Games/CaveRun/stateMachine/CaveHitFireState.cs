/*
 * Fire-hit variant of the shared hit behavior; it plays the "ouch" sound and keeps the base
 * timeout and transitions.
 */
using Assets.Scripts.Common.FlashToUnity;
using Assets.Scripts.Games.CaveRun.character;
using Assets.Scripts.Games.CaveRun.gameModel;
using UnityEngine;

namespace Assets.Scripts.Games.CaveRun.stateMachine
{
    public class CaveHitFireState : CaveHitBaseState
    {
        public CaveHitFireState(CaveRunCharacterView _character, F2UAnimator _anim) : base(_character, CaveRunCharState.HitFire, _anim, "ouch")
        {
        }
    }
}
