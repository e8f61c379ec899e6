using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Games.Paint
{
    /// <summary>
    /// This script will toggle the Pan/Zoom mode that's defined in the MobilePaint class
    /// </summary>
    public class TogglePanZoomModeUI : MonoBehaviour
    {
        private MobilePaint mobilePaint;
        void Start()
        {
            mobilePaint = PaintManager.mobilePaint;

            if (mobilePaint == null)
            {
                Debug.LogError("No MobilePaint assigned at " + transform.name, gameObject);
            }

            // The toggle's new value is ignored because ToggleZoomPan reads isOn itself.
            GetComponent<Toggle>().onValueChanged.AddListener((a) => ToggleZoomPan());
        }

        public void ToggleZoomPan()
        {
            // Unlike the brush and fill toggles, both on and off are forwarded.
            mobilePaint.SetPanZoomMode(GetComponent<Toggle>().isOn);
        }
    }
}
