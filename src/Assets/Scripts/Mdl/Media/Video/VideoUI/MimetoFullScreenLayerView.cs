/*
 * In full-screen mode, brings the controls of a VideoPcUIView back when the pointer enters this
 * layer or the mouse moves. Any movement while the controls are already visible instead resets
 * uiView.hideWaitTime to VideoBaseUIView.WAIT_DURATION.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Assets.Scripts.Mdl.Media.Video.VideoUI
{
    public class MimetoFullScreenLayerView : MonoBehaviour, IPointerEnterHandler
    {
        public VideoPcUIView uiView;

        public void OnPointerEnter(PointerEventData eventData)
        {
            Debug.Log("pointer enter edildi kanki haci safdasdfasdfa asdfa sdf asdfasdfasdfasdc asdfasddf");
            if (uiView.isFullMode && !uiView.viewVisible)
            {
                uiView.ShowView(true);
            }
        }
        void Update()
        {
            if (uiView.isFullMode)
            {
                // This check runs every frame in full mode, and any non-zero mouse axis reading in
                // that frame counts as movement.
                if (Input.GetAxis("Mouse X") != 0 || Input.GetAxis("Mouse Y") != 0)
                {
                    print("Mouse moved " + Input.GetAxis("Mouse X") + "  :  " +Input.GetAxis("Mouse Y"));
                
                    if (uiView.viewVisible)
                    {
                        uiView.hideWaitTime = VideoBaseUIView.WAIT_DURATION;
                    }
                    else
                    {
                        uiView.ShowView(true);
                    }
                }
            }
        }
    }
}
