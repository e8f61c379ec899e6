/*
 * Slides and fades a character video panel in and out from the left or right edge with DOTween,
 * while starting or stopping its UniversalMediaPlayer. Start destroys the object, so the view
 * exists only until the end of its first frame.
 */
using Assets.Scripts.Common.FenbetoMvc.Core;
using DG.Tweening;
using UMP;
using UnityEngine;

namespace Assets.Scripts.Mdl.Media.Video.characterVideo
{
    public class PcCharacterVideoView : MonoBehaviour
    {
        [System.Serializable]
        public enum XDirection
        {
            left,
            right
        }
        public UniversalMediaPlayer player;
        public CanvasGroup canvasGroup;
        public XDirection xDirection;
        public float startX;
        public RectTransform rectTr;
	
        private void Start()
        {
            Destroy(gameObject);
        }

        private void InitComp()
        {
	
        }

        public void HideView()
        {
            float startXVal = 0;
            if (xDirection == XDirection.left)
            {
                // The hidden position is one rect width past the chosen side; a width of 400 gives
                // -400 for left and 400 for right.
                startXVal = -1 * rectTr.rect.width + startXVal;
            }
            else 
            {
                startXVal = rectTr.rect.width + startXVal;
            }

            player.Stop();
            // The 1 second fade and the 0.8 second slide run at the same time; deactivation waits
            // for the fade.
            canvasGroup.DOFade(0, 1).OnComplete(()=>{
                gameObject.SetActive(false);
            });
            rectTr.DOAnchorPosX(startXVal, 0.8f);
        }
        public void ShowView()
        {
            gameObject.SetActive(true);
            player.Play();
            // Unlike hiding, the slide back to startX starts only after the 1 second fade-in ends.
            canvasGroup.DOFade(1, 1).OnComplete(() =>
            {
                rectTr.DOAnchorPosX(startX, 0.8f).OnComplete(()=>
                {
                
                });
            });
        }
    }
}
