using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Games.Common.GameScoreView
{
    ///<summary>
    /// herhangi bir oyun sonuç panelinde header view daki yıldızların görünüp görünmemesini ayarlar
    /// </summary>

    public class ScoreHeaderStar : MonoBehaviour
    {
        public Image frontImage;
        public CanvasGroup alphaTarget;

        private void Awake()
        {
            // Overrides any inspector value with the front image's CanvasGroup.
            alphaTarget = frontImage.GetComponent<CanvasGroup>();
        }

        // Start is called before the first frame update
        void Start()
        {

        }

        public void ShowStar()
        {
            alphaTarget.DOFade(1, 2);
            var rect = frontImage.GetComponent<RectTransform>();
            frontImage.transform.localScale = new Vector3 ( 1,1,1);
            // Scale is reset to 1 and tweened to 1, so only the rotation shake makes visible
            // motion.
            frontImage.transform.DOScale(new Vector3(1, 1, 1), 1).OnComplete(()=> {
            });
            rect.DOShakeRotation(1 , 60 , 4 , 90);

        }

    }

}
