/*
 * Enlarges the sample panel five seconds after start by tweening its top-right anchor to the
 * parent's corner over four seconds.
 */
using DG.Tweening;
using UnityEngine;

namespace Assets.Scripts.Games.ColoringBook.ColoringBookUI
{
    public struct CLTransHolder
    {
        public Vector2 deltaSize;

        public CLTransHolder(RectTransform target)
        {
            deltaSize = target.sizeDelta;
        }
    }


    public class CLBUIManager : MonoBehaviour
    {
        public RectTransform sampleSection;
        public RectTransform contentSection;

        public RectTransform mainButtonsHolder;
        public RectTransform sampleButtonsHolder;


        // Start is called before the first frame update
        void Start()
        {
            Debug.Log("left delta :" + this.sampleSection.sizeDelta.x);

            // Invoke looks the method up by its name string, so renaming ExpandSampleView would
            // break this call.
            Invoke("ExpandSampleView", 5);
        }

        public void ExpandSampleView()
        {
            this.sampleSection.DOAnchorMax(new Vector2(1, 1), 4);
            // The offsets are applied at once, not tweened, for insets of 15 at right and top and
            // 16 at left and bottom.
            this.sampleSection.offsetMax = new Vector2(-15, -15); // right top
            this.sampleSection.offsetMin = new Vector2(16, 16); // left bottom
        }

        public void ShrinkSampleView()
        {

        }
    }
}
