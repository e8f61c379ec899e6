using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Games.Paint
{
    /// <summary>
    /// This script will toggle the Brush mode that's defined in the MobilePaint class
    /// </summary>
    public class ToggleBrushModeUI : MonoBehaviour
    {
        private MobilePaint mobilePaint;
        void Start()
        {
            mobilePaint = PaintManager.mobilePaint;

            if (mobilePaint == null)
            {
                Debug.LogError("No MobilePaint assigned at " + transform.name, gameObject);
            }

            // The toggle's new value is ignored because SetMode reads isOn itself.
            GetComponent<Toggle>().onValueChanged.AddListener((a) => SetMode());
        }

        public void SetMode()
        {
            // Only switching the toggle on changes the mode. Switching it off does nothing here.
            if (GetComponent<Toggle>().isOn)
            {
                mobilePaint.SetDrawModeBrush();
            }
        }
    }
}
