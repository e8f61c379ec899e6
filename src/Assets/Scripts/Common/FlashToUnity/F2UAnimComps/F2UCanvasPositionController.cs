/*
 * Position controller for UI-image animators; F2UAnimator passes it the target Image through
 * InitController when it attaches it.
 */
using Assets.Scripts.Common.FlashToUnity.F2UDm;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Common.FlashToUnity.F2UAnimComps
{
    public class F2UCanvasPositionController : F2UPositionControllerBase
    {
        Image targetUiImage;
        public void InitController(Image targetUiImage)
        {
            this.targetUiImage = targetUiImage;
        }
    }
}
