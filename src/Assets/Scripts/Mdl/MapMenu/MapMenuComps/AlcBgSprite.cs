/*
 * Draws a debug slider at the top left that scales this object uniformly between 0.1 and 10,
 * writing the scale only when the slider value differs from the current x scale.
 */
using FENBETO.PixelWorks;
using UnityEngine;

namespace Assets.Scripts.Mdl.MapMenu.MapMenuComps
{
    public class AlcBgSprite : MonoBehaviour
    {
        private float hSliderValue = 1f;

        private void OnGUI()
        {
            hSliderValue = GUI.HorizontalSlider(new Rect(10, 55, 100, 30), hSliderValue, 0.1f, 10f);
            if (hSliderValue != transform.localScale.x)
            {
                var scl = new Vector3(hSliderValue, hSliderValue, hSliderValue);
                transform.localScale = scl;
            }
        }
    }
}
