/*
 * Countdown timer that reports the remaining seconds to one registered listener. bufferSecond
 * falls by the frame time on each frame, while totalSecond holds the last reported value. Tick is
 * raised when the two differ by at least tickRatio, when time is set, and when the countdown
 * reaches zero; reaching zero also raises OnTimeOut and stops ticking. Start runs DerivedStart,
 * then resets both values to startSecond and reports the starting time.
 */
using UnityEngine;

namespace Assets.Scripts.Games.Common.GameComps.GameTimers
{
    public class GameBackwardTimerBase : MonoBehaviour
    {
        /// <summary>
        /// Minimum elapsed seconds between periodic Tick reports.
        /// </summary>
        public float tickRatio = 1f;

        public float startSecond = 30f;
        public bool autoStart = true;

        /// <summary>
        /// Holds a single listener; RegisterListener replaces any earlier one.
        /// </summary>
        protected IGameTimerListener listener;
        public float totalSecond = 0;

        public float bufferSecond = 0;

        public bool allowTick = false;

        public void RegisterListener(IGameTimerListener listener)
        {
            this.listener = listener;
        }

        private void Start()
        {
            // Runs before the values are reset, so a subclass sees the inspector values of
            // totalSecond and bufferSecond here.
            DerivedStart();
            totalSecond = startSecond;
            bufferSecond = startSecond;
            if (autoStart)
            {
                allowTick = true;
            }

            TickAction();
        }

        protected virtual void DerivedStart()
        {
        }


        public void StartTimer()
        {
            allowTick = true;
        }

        public virtual void Pause()
        {
            allowTick = false;
        }


        /// <summary>
        /// Ticking is turned off for the reset and back on at the end, so Restart also resumes a
        /// paused or timed-out timer.
        /// </summary>
        public void Restart()
        {
            allowTick = false;
            totalSecond = startSecond;
            bufferSecond = startSecond;
            TickAction();
            allowTick = true;
        }


        protected virtual void Update()
        {
            if (allowTick)
            {
                bufferSecond -= Time.deltaTime;

                // Clamped to zero so an overshoot on the final frame, for example -0.02, is never
                // reported.
                if (bufferSecond <= 0f)
                {
                    totalSecond = bufferSecond = 0f;
                    TickAction();
                    if (listener != null)
                        listener.OnTimeOut();
                    allowTick = false;
                }
                else
                {
                    // Example with tickRatio 1 and startSecond 30: after 1.02 s bufferSecond is
                    // 28.98, and 30 - 28.98 >= 1, so 28.98 is reported and becomes totalSecond.
                    if (totalSecond - bufferSecond >= tickRatio)
                    {
                        totalSecond = bufferSecond;
                        TickAction();
                    }
                }
            }
        }

        public void AddSeconds(float val)
        {
            // Capped at startSecond: with startSecond 30 and 25 s left, AddSeconds(10) gives 30,
            // not 35.
            var result = bufferSecond + val;
            if (result > startSecond)
            {
                result = startSecond;
            }

            SetSeconds(result);
        }

        public void SubractSeconds(float val)
        {
            // Floored at zero. Reaching zero this way does not raise OnTimeOut here; the next
            // Update does that, provided ticking is allowed.
            var result = bufferSecond - val;
            if (result < 0f)
            {
                result = 0f;
            }

            SetSeconds(result);
        }

        protected void SetSeconds(float val)
        {
            // Setting both values together restarts the tickRatio interval from the new value.
            bufferSecond = totalSecond = val;
            TickAction();
        }

        protected virtual void TickAction()
        {
            if (listener != null)
            {
                listener.Tick(totalSecond);
            }
        }

        public virtual void DestroyTimer()
        {
            // Destroys the whole GameObject, not only this component.
            allowTick = false;
            listener = null;
            Destroy(gameObject);
        }
    }
}
