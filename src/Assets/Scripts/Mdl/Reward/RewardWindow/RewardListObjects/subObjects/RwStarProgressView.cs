/*
 * Draws a 0 to 1 progress value as three star images, each worth one third of the range, using
 * each image's fillAmount.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Mdl.Reward.RewardWindow.RewardListObjects.subObjects
{
    public class RwStarProgressView : MonoBehaviour
    {
        public Image        img_0;
        public Image        img_1;
        public Image        img_2;

        public void SetProgress(float progress)
        {
            // Out-of-range input is clamped, so negatives show no stars and values above 1 show
            // three.
            progress = Mathf.Clamp01(progress);

            var imgs = new Image[3] { img_0, img_1, img_2 };

            var chunkCount = (imgs.Length);
            var chunkLength = 1f / chunkCount;

            // Worked example: progress 0.5 divided by a chunk of 1/3 gives 1.5, which floors to 1.
            // So img_0 is full, and left = (0.5 - 1/3) / (1/3) = 0.5 fills half of img_1.
            var slotPosCount = Mathf.Floor(progress / chunkLength);

            for (int i = 0; i < imgs.Length; i++)
            {
                // All stars are emptied first, so a lower value set after a higher one does not
                // leave stale fills.
                imgs[i].fillAmount = 0;
            }
            
            for (int i = 0; i < slotPosCount; i++)
            {
                imgs[i].fillAmount = 1f;
            }

            var left = (progress - (chunkLength * slotPosCount)) / chunkLength;
            // A partial star is drawn only when there is a remainder. An exact multiple of one
            // third shows whole stars only.
            if(left > 0f)
                imgs[(int)slotPosCount].fillAmount = left;
        }
    }
}
