/*
 * Keeps the video area of a MIMETOScene fitted to the screen orientation. Update polls the screen
 * size each frame. On a change it restarts a coroutine that waits 0.2 seconds, so a burst of size
 * changes produces a single relayout. The coroutine switches the VideoMobileUIView between
 * portrait and landscape when the orientation differs from the static isPotrait flag, then sets
 * the video rect height and passes that size to the UI view. uiView is resolved in Awake, before
 * Start and before any relayout uses it.
 */
using System.Collections;
using Assets.Scripts.Common.CommonComps.MiscComps;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Mdl.Media.Video.VideoUI
{
    public class MimetoLayoutManager : MonoBehaviour
    {
        public MIMETOScene mimetoRef;
        public RectTransform videoRect;
        
        /// <summary>
        /// Static, so all instances share it; Awake and OnDestroy reset it to false.
        /// </summary>
        public static bool isPotrait;
        
        private Coroutine resolutionChangeCoroutine;

        private Vector2 lastScreenSize;

        private VideoMobileUIView uiView;
        void Awake()
        {
            isPotrait = false;
            if (uiView == null)
            {
                uiView = mimetoRef.uiView as VideoMobileUIView;
            }
            
        }
        // Start is called before the first frame update
        void Start()
        {
            SwitchToLandSpace();
        }

        void Update()
        {
            var size = new Vector2(Screen.width, Screen.height);
            if (size == lastScreenSize)
            {
                return;
            }
            // The first Update always differs from the zero lastScreenSize, so one relayout runs
            // after start.
            lastScreenSize = size;
            if (resolutionChangeCoroutine != null)
            {
                StopCoroutine(resolutionChangeCoroutine);
            }
            resolutionChangeCoroutine = StartCoroutine(OnResolutionChange(size));
        }

        void OnDisable()
        {
            // Zeroing the stored size makes the next Update after re-enabling run a relayout even
            // if the screen did not change.
            lastScreenSize = Vector2.zero;
        }

        IEnumerator OnResolutionChange(Vector2 size)
        {
            yield return new WaitForSeconds(0.2f);
            // A square screen counts as landscape here.
            if (size.y > size.x)
            {
                
                if (!isPotrait)
                {
                    SwitchToPotrait();
                }
            }
            else
            {
               
                if (isPotrait)
                {
                    SwitchToLandSpace();
                }
            }

            var rectSize = videoRect.sizeDelta;

            if (size.x < size.y)
            {
                var vw = mimetoRef.player.VideoWidth;
                var vh = mimetoRef.player.VideoHeight;

                var newHeight = 0f;
                
                vw = 1920;
                vh = 1080;
                
                // Height follows a fixed 1920 by 1080 ratio; for example, a rect 1080 wide gets a
                // height of 1080 × 1080 / 1920 = 607.5.
                newHeight = videoRect.rect.width * ((float)vh / (float)vw);

                rectSize.y = newHeight;

                Debug.Log(
                    Screen.width + "  potreiat size x " + size.x + "  x: " + vw + "  y : " + vh
                    );
            }
            else
            {
                // In landscape the video rect takes the full screen height.
                rectSize.y = Screen.height;
            }
            
            videoRect.sizeDelta = rectSize;
            
            mimetoRef.uiView.SetSize(rectSize);
            videoRect.ForceUpdateRectTransforms();
            // Cleared so a later Update does not try to stop this finished coroutine.
            resolutionChangeCoroutine = null;
            Canvas.ForceUpdateCanvases();
        }

        private void SwitchToPotrait()
        {
             var rectSize = videoRect.sizeDelta;

            
            var vw = mimetoRef.player.VideoWidth;
            var vh = mimetoRef.player.VideoHeight;

            float newHeight = 0;


            vw = 1920;
            vh = 1080;

            newHeight = videoRect.rect.width * ((float)vh / (float)vw);

            rectSize.y = newHeight;
            
            videoRect.sizeDelta = rectSize;
            
            isPotrait = true;

            uiView.SwitchToPotrait();
            
            uiView.SetSize(rectSize);
        }

        /// <summary>
        /// Clears the portrait flag and tells the UI view to switch; the landscape rect height
        /// itself is written by OnResolutionChange.
        /// </summary>
        private void SwitchToLandSpace()
        {
            isPotrait = false;

            var rectSize = videoRect.sizeDelta;
            rectSize.y = Screen.height;
            
            
            uiView.SwitchToLandSpace();
        }

        void OnDestroy()
        {
            isPotrait = false;
        }


        
    }
}
