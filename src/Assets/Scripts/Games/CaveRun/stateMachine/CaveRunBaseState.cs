/*
 * Base for character states: entering shows the state's animator object and exiting hides it, so
 * only the current state's animation is visible. Subclasses supply Tick, which CaveStateMachine
 * calls every frame.
 */
using System.Collections.Generic;
using Assets.Scripts.Common.FlashToUnity;
using Assets.Scripts.Games.CaveRun.character;
using Assets.Scripts.Games.CaveRun.gameModel;
using Assets.Scripts.Games.CaveRun.gameWord;
using UnityEngine;
namespace Assets.Scripts.Games.CaveRun.stateMachine
{
    public abstract class CaveRunBaseState
    {
        public F2UAnimator anim;
        public CaveRunCharState state;
        public CaveRunCharacterView character;
        /// <summary>
        /// CaveStateMachine.SetState refuses the states listed here while this state is current;
        /// the list is empty by default.
        /// </summary>
        public List<CaveRunCharState> exludeNextStates;
        public abstract void Tick();

        public virtual void OnStateEnter()
        {
            if (anim && anim.gameObject)
            {
                anim.gameObject.SetActive(true);
            }
        }
        public virtual void OnStateExit()
        {
            if (anim && anim.gameObject)
            {
                anim.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Needs a non-null animator; the animator is reset to the character's local origin and
        /// hidden until entry.
        /// </summary>
        public CaveRunBaseState(CaveRunCharacterView _character, CaveRunCharState _state, F2UAnimator _anim)
        {
            this.character = _character;
            this.state = _state;
            this.anim = _anim;
            this.anim.transform.localPosition = Vector3.zero;
            this.exludeNextStates = new List<CaveRunCharState>();
            this.anim.gameObject.SetActive(false);
        }

        public virtual void OnTryReEnter()
        {
        }
        /// <summary>
        /// Read from the scene singleton on each access, so CaveRunPlayScene.ins must be set.
        /// </summary>
        public Assets.Scripts.Games.CaveRun.helpers.CaveRunSfx caveSfx{
            get{
                return CaveRunPlayScene.ins.caveSfx;
            }
        }
    }
}
