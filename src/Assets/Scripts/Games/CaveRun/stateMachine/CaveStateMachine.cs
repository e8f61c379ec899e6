/*
 * Drives the character's states. InitMachine builds one state object per CaveRunCharState,
 * subscribes to jump input and starts in Idle. SetState switches by state value and honours the
 * current state's exclusion list, and Update ticks whichever state is current. The static
 * runOrJumpTimeCounter is null while idle, started by Run or Jump entry and advanced while
 * running.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Common.FlashToUnity;
using Assets.Scripts.Games.CaveRun.character;
using Assets.Scripts.Games.CaveRun.gameModel;
using Assets.Scripts.Games.CaveRun.helpers;
using UniRx;
using UnityEngine;

namespace Assets.Scripts.Games.CaveRun.stateMachine
{
	public class CaveStateMachine : MonoBehaviour
	{
		public F2UAnimator      animRunning;
		public F2UAnimator      animRunningFast;
		public F2UAnimator      animJump;
		public F2UAnimator      animFall;
		public F2UAnimator      animHitCommon;
		public F2UAnimator      animHitIce;
		public F2UAnimator      animHitFire;
		public F2UAnimator      animIdle;
		public CaveRunBaseState       currentState;
		public CaveRunCharacterView           character;
		public List<CaveRunBaseState> stateList;
		public static float?          runOrJumpTimeCounter;

		/// <summary>
		/// Returns false, so every caller here picks Run over RunFast.
		/// </summary>
		public static bool AllowFastRun()
		{
			return false;
		}

		void Start()
		{

		}

		//  character bu init ile set ediliyor
		public void InitMachine(CaveRunCharacterView _character)
		{
			// onJump must already exist, so CaveRunInput's Awake has to run first; AddTo ties the
			// subscription's lifetime to this component.
			CaveRunInput.onJump.Subscribe(x => { JumpHandler(x); })
				.AddTo(this);
			this.character = _character;
			stateList      = new List<CaveRunBaseState>();
			stateList.Add(new CaveIdleState(_character, this.animIdle));
			stateList.Add(new CaveRunningState(_character, this.animRunning));
			stateList.Add(new CaveFastRuningState(_character, this.animRunningFast));
			stateList.Add(new CaveJumpingState(_character, this.animFall));
			stateList.Add(new CaveHitFireState(_character, this.animHitFire));
			stateList.Add(new CaveHitIceState(_character, this.animHitIce));
			stateList.Add(new CaveHitState(_character, this.animHitCommon));
			stateList.Add(new CaveFallingState(_character,this.animFall));
			SetState(CaveRunCharState.Idle);
		}

		void JumpHandler(CaveJumpInputState jumpState)
		{
			if (jumpState == CaveJumpInputState.Start)
			{
				SetState(CaveRunCharState.Jump);
			}

			// While jumping, Progress and End toggle holdOnjump. A Start during a jump reaches
			// OnTryReEnter and does not re-enter the state.
			if (currentState is CaveJumpingState)
			{
				if (jumpState == CaveJumpInputState.Progress)
				{
					((CaveJumpingState) currentState).holdOnjump = true;
				}
				else if (jumpState == CaveJumpInputState.End)
				{
					((CaveJumpingState) currentState).holdOnjump = false;
				}
			}

		}

		public void SetState(CaveRunCharState _state)
		{
			// SingleOrDefault throws if two states share a value and yields null if none has it.
			var state = stateList.SingleOrDefault(x => x.state == _state);
			SetState(state);
		}

		/// <summary>
		/// The exclusion check comes first, then same-state re-entry, then exit of the old state
		/// before entry of the new one; for example, Run to Jump hides the run animator and then
		/// applies the jump impulse.
		/// </summary>
		void SetState(CaveRunBaseState state)
		{
			if (currentState != null)
			{
				if (currentState.exludeNextStates.Contains(state.state))
				{
					Debug.LogWarning("state gecis engellendi : " + currentState.state + " ->" + state.state);
					return;
				}
			}

			if (currentState != null)
			{
				if (currentState == state)
				{
					currentState.OnTryReEnter();
					return;
				}
				currentState.OnStateExit();
			}
			currentState = state;
			state.OnStateEnter();
		}

		void Update()
		{
			if (currentState != null)
			{
				currentState.Tick();
			}
		}

	}
}
