/*
 * Count-up timer that writes the elapsed time to a Text label as two-digit minutes and seconds
 * each time the base timer ticks.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Games.Common.GameComps.GameTimers
{
    public class GameForwardTimer : GameForwardTimerBase
    {
        public Text label;

        protected override void TickAction()
        {
            base.TickAction();
            var ts = TimeSpan.FromSeconds(totalSecond);

            // Minutes is the TimeSpan component, so hours are dropped; 3725 s shows as 02:05.
            var timeString = $"{ts.Minutes:D2}:{ts.Seconds:D2}";

            label.text = timeString;
        }
    }
}
