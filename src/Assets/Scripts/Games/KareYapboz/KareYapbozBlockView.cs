/*
 * Shows one puzzle tile: InitBlock sets its sprite, aspect preserved, and a one-based label (index
 * 2 shows "3"), and TweenMove slides the tile to an anchored position over half a second.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Games.KareYapboz
{
    public class KareYapbozBlockView : MonoBehaviour
    {
        public Image img;
        public RectTransform rectTr;
        public Button btn;

        public int rowIndex, colIndex;
        public int correctColIndex, correctRowIndex;

        private Tweener moveTween;
        public TextMeshProUGUI label;

        void Start()
        {

        }

        void Awake()
        {

        }

        public void InitBlock(Sprite sprite, int index, int i, int j)
        {
            img.sprite = sprite;
            img.preserveAspect = true;
            label.text = (index + 1).ToString();
        }
        
        
        public void TweenMove(Vector2 destPoint)
        {
            // Killing the running tween first keeps two tweens from driving the same position.
            if (moveTween != null)
            {
                moveTween.Kill();
            }
            moveTween = rectTr.DOAnchorPos(destPoint, 0.5f, false);
        }


    }
}
