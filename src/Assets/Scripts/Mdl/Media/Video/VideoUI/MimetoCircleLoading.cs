/*
 * Drives a loading spinner. Each frame it rotates a RectTransform and, when changeSizeFlag is set,
 * grows and shrinks the Image fill to make a pulsing arc. ShowView and HideView fade targetCg in
 * or out over 0.1 seconds and switch the object's active state, and isVisible turns repeat calls
 * into no-ops. With hideOnStart the spinner starts transparent and inactive until ShowView is
 * called.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Mdl.Media.Video.VideoUI
{
    public class MimetoCircleLoading : MonoBehaviour
    {
        public CanvasGroup targetCg;
        public RectTransform rectComponent;
        /// <summary>
        /// Degrees per second around Z; Update scales it by Time.deltaTime.
        /// </summary>
        public float rotateSpeed = 200f;
        public bool isVisible { get; private set; }
        /// <summary>
        /// openSpeed and closeSpeed are fill steps per frame, not per second, so the pulse speed
        /// follows the frame rate.
        /// </summary>
        public float openSpeed = 0.005f;
        public float closeSpeed = 0.01f;
        public bool changeSizeFlag = true;
        public bool hideOnStart = true;
        
        public Image imageComp;

        /// <summary>
        /// Direction of the fill pulse: true while growing toward 0.3, false while shrinking toward
        /// 0.02.
        /// </summary>
        private bool up = false;

        // Start is called before the first frame update
        void Start()
        {

            if (changeSizeFlag)
            {
                // Starting at 0 with up false, the first changeSize call flips up to true and
                // growth begins.
                imageComp.fillAmount = 0;
            }


            if (hideOnStart)
            {
                if(targetCg)
                {
                    targetCg.alpha = 0;
                }
                gameObject.SetActive(false);
            }
        }

        // Update is called once per frame
        void Update()
        {
            var angle = rotateSpeed * Time.deltaTime;
            rectComponent.Rotate(0, 0, angle);

            if (changeSizeFlag)
            {
                changeSize();
            }
        }

        void changeSize()
        {
            // Each call makes one step. With the defaults, growing from 0 to 0.3 takes about 60
            // frames at 0.005, one frame flips the direction, shrinking from 0.3 to below 0.02
            // takes about 29 frames at 0.01, and one more frame flips it back.
            var fillAmount = imageComp.fillAmount;

            if (fillAmount < 0.3f && up)
            {
                imageComp.fillAmount += openSpeed;
                return;
            }

            if (fillAmount >= 0.3f && up)
            {
                up = false;
                return;
            }

             if (fillAmount >= 0.02f && !up)
            {
                imageComp.fillAmount -= closeSpeed;
                return;
            }

            if (fillAmount < 0.02f && !up)
            {
                up = true;
                return;
            }
            
        }

        public void ShowView()
        {
            Debug.Log("circletryingshow 0");
            if(isVisible)
            {
                return;
            }
            Debug.Log("circletryinghide 1");

            isVisible = true;

            gameObject.SetActive(true);

            if (targetCg)
            {
                // Any running fade on the group is killed and alpha is reset, so every show fades
                // the full range from 0 to 1 over 0.1 seconds.
                targetCg.DOKill();
                targetCg.alpha = 0;
                targetCg.DOFade(1, 0.1f);
            }
        }
        public void HideView()
        {
            Debug.Log("circletryinghide");

            if (!isVisible)
            {
                return;
            }
            isVisible = false;
           
            if (targetCg)
            {
                targetCg.DOFade(0, 0.1f).OnComplete(() =>
                {
                    // Deactivation waits for the 0.1 second fade; a ShowView in that window kills
                    // the pending fade so this callback does not run.
                    gameObject.SetActive(false);
                });
            }
            else
            {
                // Without a CanvasGroup the object is deactivated at once.
                gameObject.SetActive(false);
            }
        }
    }
}
