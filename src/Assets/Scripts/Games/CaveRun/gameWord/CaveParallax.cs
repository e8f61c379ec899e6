/*
 * Scrolls the background and the walkway at one shared speed: SetSpeed stores a positive speed and
 * hands its negation to both. StopParallax eases the speed toward zero in a coroutine.
 * SetInitialRunningSpeed cancels that ease before restoring the running speed of 2, so the two
 * calls can alternate.
 */
using System.Collections;
using Game.common;
using UnityEngine;

namespace Assets.Scripts.Games.CaveRun.gameWord
{
    public class CaveParallax : MonoBehaviour
    {

        public FreeParallax bgParallax;
        public CaveRunWalkWay walkWay;
        public const float INITIAL_RUNNING_SPEED = 2f;
        float speed;


        void Start()
        {
        }

        public void Restart()
        {
            walkWay.Restart();
        }

        public void SetSpeed(float _speed)
        {
            this.speed = _speed;
            this.bgParallax.Speed = this.speed * -1;
            this.walkWay.speed = this.speed * -1;
        }

        public void SetInitialRunningSpeed()
        {
            if (this.easeCoroutine != null)
            {
                StopCoroutine(this.easeCoroutine);
            }
            this.SetSpeed(INITIAL_RUNNING_SPEED);
        }

        Coroutine easeCoroutine;
        public void StopParallax()
        {
            if (this.easeCoroutine != null)
            {
                StopCoroutine(this.easeCoroutine);
            }
            this.easeCoroutine = StartCoroutine(this.StopParallaxEase());
        }

        /// <summary>
        /// Multiplies speed by 0.96 roughly every two frames until it is at most 0.01, then pins it
        /// to 0; starting from 2 this takes 130 steps.
        /// </summary>
        IEnumerator StopParallaxEase()
        {
            while (this.speed > 0.01f)
            {

                yield return new WaitForEndOfFrame();
                float targetSpeed = this.speed * 0.96f;
                this.SetSpeed(targetSpeed);
                yield return new WaitForEndOfFrame();
            }
            this.SetSpeed(0f);
        }
    }
}
