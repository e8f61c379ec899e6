/*
 * Plays the header's show animation and later reveals up to three stars in the order center, left,
 * right; InitHeader must run before MoveEffectEndHandler so that starCount is set.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts.Games.Common.GameScoreView
{
    public class ScoreHeaderView : MonoBehaviour
    {

        public ScoreHeaderStar starLeft;
        public ScoreHeaderStar starCenter;
        public ScoreHeaderStar starRight;
        public int starCount;

        public void MoveEffectEndHandler()
        {
            // A starCount of 1 lights only the center star, 2 adds the left one, and 3 or more
            // lights all three; 0 or less lights none.
            if ( starCount  > 0){
                starCenter.ShowStar();
                if ( starCount  > 1) {
                    starLeft.ShowStar();
                }
                if ( starCount > 2) {
                    starRight.ShowStar();
                }
            }
        }
        public void InitHeader( int starCount )
        {
            this.starCount = starCount;
            GetComponent<Animator>().SetBool("showHeader", true);
        }
    }

}
