/*
 * Cave-run character wrapper: Init activates it and starts its state machine with this view,
 * Restart moves it to the top edge of the view keeping its x and sets Idle, and state reads the
 * machine's current state.
 */
using Assets.Scripts.Games.CaveRun.gameModel;
using Assets.Scripts.Games.CaveRun.stateMachine;
using UnityEngine;

namespace Assets.Scripts.Games.CaveRun.character
{
    public class CaveRunCharacterView: MonoBehaviour
    {
        [SerializeField]
        public Rigidbody2D rigidBody;
        public BoxCollider2D boxCollider;
        public CaveStateMachine stateMachine;

        public void Init()
        {
            gameObject.SetActive(true);
            stateMachine.InitMachine(this);
        }

        public void Restart()
        {
            var nPos = transform.position;
            nPos.y = CaveRunPlayScene.ins.GetTopRightPos().y;
            transform.position = nPos;
            SetState(CaveRunCharState.Idle);
        }

        public CaveRunCharState state => stateMachine.currentState.state;

        /// <summary>
        /// All state changes go through the machine, so state reflects a change only after the
        /// machine applies it.
        /// </summary>
        public void SetState(CaveRunCharState _state)
        {
            stateMachine.SetState(_state);
        }



    }
}
