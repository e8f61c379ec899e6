/*
 * Animates a pointer sign that hovers beside a chosen dot: ShowPointer moves it there, fades it in
 * and starts a sliding loop, and HidePointer stops the loop and fades it out.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
namespace Assets.Scripts.Games.NoktaBirlestirme
{
    public class NBPointerSignView : MonoBehaviour
    {
        public Image img;
        Sequence colorSequence;


        // Start is called before the first frame update
        void Awake()
        {

        }
        private void Start()
        {

            img = this.GetComponent<Image>();
        }

        public void ShowPointer(NBPointView relativeTo)
        {

            // Stopping the old slide first keeps two sequences from driving the same position when
            // the sign jumps to another dot.
            if (colorSequence != null)
            {
                colorSequence.Kill();
                colorSequence = null;
            }
            this.GetComponent<CanvasGroup>().DOFade(1, 1);
            colorSequence = DOTween.Sequence();
            // The sign sits 37 units left of the dot, then slides 15 further left and back, one
            // second each way.
            Vector2 pos = relativeTo.transform.GetComponent<RectTransform>().anchoredPosition + Vector2.left * 37;
            RectTransform rect = this.transform as RectTransform;
            rect.anchoredPosition = pos;
            colorSequence.Append(rect.DOAnchorPosX(pos.x - 15, 1f));
            colorSequence.Append(rect.DOAnchorPosX(pos.x, 1f));
            colorSequence.SetLoops(100);
        }

        public void HidePointer()
        {
            if (colorSequence != null)
            {
                colorSequence.Kill();
                colorSequence = null;
            }
            this.GetComponent<CanvasGroup>().DOFade(0, 1);
        }
    }
}
