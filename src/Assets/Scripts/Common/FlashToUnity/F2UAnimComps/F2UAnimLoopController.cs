/*
 * Restarts an F2UAnimator on a timed schedule. A DOTween sequence waits for each listed interval
 * in turn and then pokes the animator. When repeatSequence is set, the sequence is rebuilt once it
 * completes, so random intervals are drawn again each cycle. No sequence is built if intervalList
 * is null.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Common.FlashToUnity.F2UAnimComps
{
    [Serializable]
    public class TimeInterval
    {
        public float second;
        public float minSecond;
        public float maxSecond;

        /// <summary>
        /// When maxSecond is above zero, a random value in [minSecond, maxSecond] replaces second.
        /// For example, min 1 and max 3 might give 2.4. Otherwise the stored second is returned.
        /// </summary>
        public float GetSecond()
        {
            if (maxSecond > 0)
            {
                second = UnityEngine.Random.Range(minSecond, maxSecond);
            }
            return second;
        }
    }

    public class F2UAnimLoopController : MonoBehaviour, IF2UAnimComponent
    {
        public List<TimeInterval> intervalList;
        public bool repeatSequence;

        [HideInInspector]
        public F2UAnimator target;

        Sequence sequence;
        void Start()
        {
            if (this.intervalList != null)
                CreateSequence();
        }

        void OnDestroy()
        {
            if (sequence != null && sequence.IsActive())
                sequence.Kill();
            sequence = null;
        }

        void CreateSequence()
        {

            sequence = DOTween.Sequence();

            foreach (var timeInterval in intervalList)
            {
                var gap = timeInterval.GetSecond();

                sequence.AppendInterval(gap)
                  .AppendCallback(this.Tick);

            }
            sequence.OnComplete(OnSequenceCompleted);
        }

        private void OnSequenceCompleted()
        {
            if (this.repeatSequence)
            {
                this.CreateSequence();
            }
        }

        /// <summary>
        /// A tick that arrives while the animator is still playing is dropped, not queued, so
        /// target must be assigned before the first gap runs out.
        /// </summary>
        private void Tick()
        {
            if (target.isPlaying == false)
                target.StartAnimation();

        }
    }
}
