/*
 * Handles a jump from take-off to landing. Entry applies an upward impulse and plays the jump
 * sound. Each Tick may add a small boost while the player holds; once vertical velocity turns
 * negative it switches to the looping fall animation and the repeating fall sound, and it returns
 * to Run when the velocity reaches zero after that. CaveStateMachine sets holdOnjump from input
 * events.
 */
using Assets.Scripts.Common.FlashToUnity;
using Assets.Scripts.Games.CaveRun.character;
using Assets.Scripts.Games.CaveRun.gameModel;
using Assets.Scripts.Games.CaveRun.gameWord;
using UnityEngine;
namespace Assets.Scripts.Games.CaveRun.stateMachine
{
    public class CaveJumpingState : CaveRunBaseState
    {
        public int frameCount;
        public float jumpTotalTime;
        AudioSource jumpStartAudio;
        AudioSource fallAudio;
        bool isFalling;
        public bool holdOnjump;
        /// <summary>
        /// Entry applies 80% of this as an impulse, which is 6.8 with the default 8.5.
        /// </summary>
        public float maxJump = 8.5f;

        public CaveJumpingState(CaveRunCharacterView _character, F2UAnimator _anim) :
            base(_character, CaveRunCharState.Jump, _anim)
        {
            this.frameCount = 0;
            anim.looping = false;
        }

        void FallingBegin()
        {
            this.isFalling = true;
            this.anim.looping = true;
            this.anim.StartAnimation();
            fallAudio.Play();
        }

        public override void OnStateEnter()
        {
            base.OnStateEnter();
            // The sources are created on first entry and reused afterwards, since each creation
            // adds a new GameObject.
            if (jumpStartAudio == null)
            {
                jumpStartAudio = caveSfx.CreateSingelClipSource("jump");
                fallAudio = caveSfx.CreateSingelClipSource("fall");
            }
            // The shared timer keeps running across Run and Jump; it starts here only if Idle
            // cleared it.
            if (!CaveStateMachine.runOrJumpTimeCounter.HasValue)
            {
                CaveStateMachine.runOrJumpTimeCounter = 0;
            }
            this.frameCount = 0;
            this.holdOnjump = false;
            this.jumpTotalTime = 0;
            this.character.rigidBody.AddForce(new Vector3(0, this.maxJump * 0.8f, 0), ForceMode2D.Impulse);
            this.anim.looping = false;
            this.anim.GotoFrame(0);
            this.isFalling = false;
            jumpStartAudio.Play();
        }

        public override void OnStateExit()
        {
            base.OnStateExit();
            this.frameCount = 0;
            this.holdOnjump = false;
            this.jumpTotalTime = 0;

        }

        public override void Tick()
        {
            jumpTotalTime += Time.deltaTime;
            frameCount++;
            float upDirSpeed = this.character.rigidBody.velocity.y;
            bool isGoingUp = upDirSpeed > 0;
            // Boosting starts after the tenth jump frame and stops above 80% of the viewport
            // height. Each held frame adds deltaTime × 4, about 0.067 at 60 fps, or 4 per second
            // held.
            if (isFalling == false && frameCount > 10 && this.holdOnjump)
            {
                Vector3 playerPos = character.transform.position;
                Vector3 viewPortPos = CaveRunPlayScene.ins.cam.WorldToViewportPoint(playerPos);
                if (viewPortPos.y < 0.8f)
                {
                    this.character.rigidBody.AddForce(new Vector3(0, Time.deltaTime * 4, 0), ForceMode2D.Impulse);
                }
            }
            if (isGoingUp)
            {
            }
            else if (upDirSpeed < 0)
            {
                if (isFalling == false)
                {
                    FallingBegin();
                }
                else
                {
                    // Past 0.3 s the fall sound is rewound, so only its first 0.3 s repeats while
                    // falling.
                    if (fallAudio.time > 0.3)
                    {
                        fallAudio.time = 0;
                        if (!fallAudio.isPlaying)
                        {
                            fallAudio.Play();
                        }
                    }
                    
                    
                }
            }
            else if (isFalling)
            {
                // Zero vertical speed after the fall has begun is taken as landed.
                this.character.SetState(CaveRunCharState.Run);

            }
        }
    }
}
