/*
 * Count-up timer. While ticking is allowed, bufferSecond grows by the frame time. TickAction,
 * which is empty here and meant for subclasses, runs at Start, on Restart, and whenever at least a
 * second has passed since the last tick.
 */
using UnityEngine;

namespace Assets.Scripts.Games.Common.GameComps.GameTimers
{
    public class GameForwardTimerBase : MonoBehaviour
    {
        public bool autoStart = true;

        public float totalSecond = 0;
        public float bufferSecond = 0;

        public bool allowTick = false;

        private void Start()
        {
            totalSecond = 0f;
            bufferSecond = 0f;
            if (autoStart)
            {
                allowTick = true;
            }

            TickAction();
        }


        public void StartTimer()
        {
            allowTick = true;
        }

        public void Pause()
        {
            allowTick = false;
        }


        public void Restart()
        {
            allowTick = false;
            totalSecond = 0f;
            bufferSecond = 0f;

            TickAction();
            allowTick = true;
        }


        private void Update()
        {
            if (allowTick)
            {
                bufferSecond += Time.deltaTime;

                // TickAction runs before totalSecond is updated, so overrides see the previous
                // tick's value. For example, at 1.01 s they are given 0, and at 2.02 s they are
                // given 1.01.
                if (bufferSecond - totalSecond >= 1)
                {
                    TickAction();
                    totalSecond = bufferSecond;
                }
            }
        }

        protected virtual void TickAction()
        {
        }
    }
}
