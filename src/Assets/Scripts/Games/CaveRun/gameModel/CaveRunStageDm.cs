/*
 * Tracks play time and advances the stage every 30 seconds of ticks, calling stagePassed with the
 * new index; Reset must run first so the countdown and index start at 30 and 1.
 */
using System;

namespace Assets.Scripts.Games.CaveRun.gameModel
{
    public class CaveRunStageDm
    {

        public const float INITIAL_TIME_OUT=30;

        public int stageIndex { get; private set; }
        public float stageTimeout;

        public float playingTime;

        public Action<int> stagePassed;

        public void Reset()
        {
            playingTime = 0;
            stageTimeout = INITIAL_TIME_OUT;
            stageIndex = 1;
        }

        public void Tick()
        {
            var dt = UnityEngine.Time.deltaTime;
            playingTime += dt;
            stageTimeout -= dt;
            if (stageTimeout < 0) StagePassAction();
        }

        private void StagePassAction()
        {
            // The timer restarts at a full 30, dropping any overshoot; after 30 s stagePassed
            // receives 2.
            stageTimeout = INITIAL_TIME_OUT;
            stageIndex += 1;
            if (stagePassed != null)
            {
                stagePassed(stageIndex);
            }
        }
    }
}
