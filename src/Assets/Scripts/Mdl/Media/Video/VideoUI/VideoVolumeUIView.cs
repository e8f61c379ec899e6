/*
 * Updates a volume icon from a slider: 0 shows the off sprite, below 0.5 the semi sprite, and 0.5
 * or above the on sprite. A sprite change dips the icon to 0.7 alpha over 0.1 s, swaps the sprite,
 * then fades back to full over 0.3 s. A value that maps to the current sprite does nothing.
 */
using Assets.Scripts.Common.Utils;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Mdl.Media.Video.VideoUI
{

    public class VideoVolumeUIView : MonoBehaviour
    {
        public Sprite onSprite;
        public Sprite semiSprite;
        public Sprite offSprite;
        public Image iconImg;
        public Slider slider;

        private void Start()
        {
            slider.onValueChanged.AddListener(OnValChanged);
        }

        private void OnValChanged(float val)
        {
            if (val == 0)
            {
                SetIconSprite(offSprite);
            }
            else if (val < 0.5f)
            {
                SetIconSprite(semiSprite);
            }
            else {

                SetIconSprite(onSprite);
            }

        }

        void SetIconSprite(Sprite _sprite)
        {
            if (iconImg.sprite != _sprite)
            {
                iconImg.DOFade(0.7f, 0.1f)
                    .OnComplete(() =>
                    {
                        iconImg.sprite = _sprite;
                        iconImg.DOFade(1, 0.3f);
                    });
              
             }
          
        }
    }
}
