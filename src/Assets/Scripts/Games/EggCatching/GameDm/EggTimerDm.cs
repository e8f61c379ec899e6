/*
 * A random-interval timer: Tick accumulates scaled time and returns true once each interval
 * elapses, then picks a new length between the min and max values.
 */
using UnityEngine;

namespace Assets.Scripts.Games.EggCatching.GameDm
{
    public class EggTimerDm 
    {
        public string name;
        public float maxTimeLenth;
        public float minTimeLenth;
        public float timeLength;
        public float tickTime;

        public float timeScale = 1f;

        public bool Tick(float deltaTime)
        {
            // Example: timeScale 2 and delta 0.1 add 0.2, so with timeLength 1 it fires on the
            // fifth tick.
            this.tickTime += deltaTime * this.timeScale;
            if (this.tickTime >= this.timeLength)
            {
                this.ResetTimer();
                return true;
            }
            return false;
        }

        public void ResetTimer()
        {
            // Time left over past the interval is dropped, because the count resets to zero.
            this.timeLength = Random.Range(this.minTimeLenth, this.maxTimeLenth);
            this.tickTime = 0;
        }

        public void RestartAction()
        {
            // Shortens only the current interval; the next ResetTimer picks from the full range
            // again.
            this.timeLength = this.timeLength / 2.5f;
        }
    }
}
