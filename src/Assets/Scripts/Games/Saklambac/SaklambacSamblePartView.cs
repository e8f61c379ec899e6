/*
 * Shows one part of the sample image as two stacked images, a red one and a coloured one, which
 * FoundAction cross-fades.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Games.Saklambac
{
    public class SaklambacSamblePartView : MonoBehaviour
    {
        public Image redRenderer;

        public Image coloredRenderer;

        public int index;

        void Awake()
        {
        }

        public void InitView(Sprite redSource, Sprite coloredSource, int index)
        {
            this.index = index;

            redRenderer.sprite = redSource;
            coloredRenderer.sprite = coloredSource;
        }

        public void FoundAction()
        {
            // Both fades last 1 second and need a CanvasGroup on each image's object.
            redRenderer.GetComponent<CanvasGroup>().DOFade(0f, 1);
            coloredRenderer.GetComponent<CanvasGroup>().DOFade(1, 1);
        }

        public void ShowAnswerAction()
        {
        }
    }
}
