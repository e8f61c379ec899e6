/*
 * Shows a coin progress bar by tweening the progress image's horizontal scale to a ratio, and
 * spawns a gain particle on demand; ResetView returns the bar to empty.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Games.Common.GameScoreView
{
    /// <summary>
    /// ScoreWindow içerisindeki coinlerin progress şeklindeki gösterimi 
    /// </summary>
    public class CoinProgressView : MonoBehaviour
    {
        public Image progressImage;
        public ParticleSystem gainParticle;

        public float progressRatio { get; private set; }

        // Start is called before the first frame update
        void Start()
        {
            
        }

        private void Awake()
        {
        }

        public void ProgressTo ( float ratio )
        {
            // The ratio becomes the x scale directly, so 0.5 shows half a bar; progressRatio holds
            // the new value at once, before the one-second tween finishes.
            var scale = progressImage.transform.localScale;
            scale.x = ratio;
            progressRatio = ratio;
            progressImage.transform.DOScale(scale, 1);
        }

        public void AnimateGainParticle()
        {
            var particle = Instantiate(gainParticle, transform, false);
            particle.gameObject.SetActive(true);
        }

        public void ResetView() {
            ProgressTo(0);    
        }
    }

}
