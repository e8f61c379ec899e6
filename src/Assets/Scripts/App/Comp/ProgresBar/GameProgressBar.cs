/*
 * Shows progress as the fill amount of an Image, with an optional percentage label. ProgressTo
 * either tweens fillAmount to the target over one second with DOTween or sets it directly. In both
 * cases it writes the label text straight away. Start resets the bar to 0 without animation.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;
namespace Assets.Scripts.App.Comp.ProgresBar
{
    public class GameProgressBar : MonoBehaviour
    {
        public Image imageRef;
        public Text textField; 

        // Use this for initialization
        void Awake()
        {

        }

        // Use this for initialization
        void Start()
        {
            ProgressTo(0, false);
        }

        public void ProgressTo(float val, bool animate = true)
        {
            if (animate)
            {
                DOTween.To(() => imageRef.fillAmount, x => imageRef.fillAmount = x, val, 1);
            }
            else
            {
                imageRef.fillAmount = val;
            }
            if (textField != null)
            {
                // The label shows the target value, not the animated one. Convert.ToInt32 rounds
                // to the nearest whole number, with halves going to the even side: 0.456 gives
                // "46%", and 0.125 gives 12.5, shown as "12%".
                var txt = Convert.ToInt32((100 * val))+"%";
                textField.text = txt;
            }
        }


    }
}
