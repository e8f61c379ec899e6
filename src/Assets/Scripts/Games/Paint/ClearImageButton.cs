/*
 * Clears the shared MobilePaint canvas, taken from PaintManager at Start, whenever the attached
 * Button is clicked.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Games.Paint
{

    public class ClearImageButton : MonoBehaviour
    {
        private MobilePaint mobilePaint;
        private void Start()
        {
            mobilePaint = PaintManager.mobilePaint;

            GetComponent<Button>().onClick.AddListener(() => {
                CallClearImage();
            });
        }

        private void CallClearImage(){
            mobilePaint.ClearImage();
        }
    }
}
