/*
 * Shows a level's star rating by switching three star images on or off, based on the count passed
 * to SetStarCount.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Games.Common.GameMenu
{
    public class GameLevelItemStarsView : MonoBehaviour
    {
        public GameObject bgLayer;
        public Image leftStar;
        public Image centerStar;
        public Image rightStar;

        int starCount = 0;

        void Awake()
        {
        }

        void Start () {
		
		}

        /// <summary>
        /// 3 or more turns on all stars. 2 shows left and center. 1 shows only the center star. 0
        /// or a negative count hides all three and the background layer. The background is only
        /// ever deactivated here, so it stays hidden after a later nonzero count.
        /// </summary>
        public void SetStarCount(int count)
        {
            starCount = count;
            if (count > 2)
            {
                leftStar.gameObject.SetActive(true);
                centerStar.gameObject.SetActive(true);
                rightStar.gameObject.SetActive(true);
                return;
            }
            if (count == 2)
            {
                leftStar.gameObject.SetActive(true);
                centerStar.gameObject.SetActive(true);
                rightStar.gameObject.SetActive(false);
                return;
            }
            if (count == 1)
            {
                leftStar.gameObject.SetActive(false);
                centerStar.gameObject.SetActive(true);
                rightStar.gameObject.SetActive(false);
                return;
            }
            
            leftStar.gameObject.SetActive(false);
            centerStar.gameObject.SetActive(false);
            rightStar.gameObject.SetActive(false);
            bgLayer.gameObject.SetActive(false);
        }
    }
}
