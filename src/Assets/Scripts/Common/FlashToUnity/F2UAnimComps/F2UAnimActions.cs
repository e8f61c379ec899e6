/*
 * Gives an F2UAnimator actions it can be told to run: half-second alpha fades of its sprite
 * through DOTween, and random placement of its recorded start position in the lower-left or
 * upper-left quarter of the camera view. The placement methods only write target.targetStartPos,
 * so target and cam must both be assigned before they run.
 */
using UnityEngine;

namespace Assets.Scripts.Common.FlashToUnity.F2UAnimComps
{
    public class F2UAnimActions : MonoBehaviour,IF2UAnimComponent
    {
        public F2UAnimator target;
        public Camera cam;

        private void Start()
        {
            
        }

        public void FadeOut()
        {
            var rend = target.targetRenderer.GetComponent<SpriteRenderer>();
            // Tweens the sprite colour's alpha from its current value to 0 over 0.5 seconds.
            DG.Tweening.DOTweenModuleSprite.DOFade(rend, 0, 0.5f);
        }

        public void FadeIn()
        {
            var rend = target.targetRenderer.GetComponent<SpriteRenderer>();
            DG.Tweening.DOTweenModuleSprite.DOFade(rend, 1f, 0.5f);
        }

        public void RandomSetOfStartPosition_left_bottom()
        {
            var startPos = target.targetStartPos;

            // Viewport coordinates run from 0 to 1 starting at the bottom-left corner, so x and y
            // in 0..0.5 fall in the lower-left quarter; for example (0.25, 0.1) is a quarter of
            // the way across and near the bottom.
            var randomWidthViewportPoint = Random.Range(0f, 0.5f);
            var randomHeightViewportPoint = Random.Range(0, 0.5f);
          
            Vector3 worldPos = cam.ViewportToWorldPoint(new Vector3(randomWidthViewportPoint,randomHeightViewportPoint,0));
            // Depth comes from the old start position, so only the on-screen x and y change.
            worldPos.z = startPos.z;

            target.targetStartPos = worldPos;

        }


        public void RandomSetOfStartPosition_left_top()
        {
            var startPos = target.targetStartPos;

            var randomWidthViewportPoint = Random.Range(0f, 0.5f);
            var randomHeightViewportPoint = Random.Range(0.5f, 1f);
          
            Vector3 worldPos = cam.ViewportToWorldPoint(new Vector3(randomWidthViewportPoint,randomHeightViewportPoint,0));
            worldPos.z = startPos.z;


            Debug.Log("new pos : " +worldPos.x +" , "+ worldPos.y   );

            target.targetStartPos = worldPos;

        }

        public void AnimasyonSonu()
        {
            Debug.Log("animasyton sounu");
        }


        void OnDestroy()
        {
            target = null;
        }
    }
}
