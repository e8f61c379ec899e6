/*
 * Displays a 0..1 progress ratio on a UICircle, and as a whole-number percentage in an optional
 * Text.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;


namespace Assets.Scripts.App.Comp.AlcUI.ProgresBar
{
    public class CircleProgressBar : MonoBehaviour
    {

        public Text percentageText;
        public UICircle circle;


        public void SetValue(float ratio)//0 .. 1f
        {
            // Rounding and clamping affect only the label; the circle receives the raw ratio. For
            // example, 1.2 shows 100% while SetProgress gets 1.2. Math.Round rounds halves to
            // even, so 0.125 shows 12%.
            var percentage = (int)Math.Round(ratio * 100);
            if (percentage > 100)
            {
                percentage = 100;
            }
            if (percentage < 0)
            {
                percentage = 0;

            }
            circle.SetProgress(ratio);
            if (percentageText)
            {
                percentageText.text = percentage.ToString() + "%";
            }
        }
    }
}
