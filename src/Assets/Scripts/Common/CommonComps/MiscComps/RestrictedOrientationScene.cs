/*
 * Component storing an inspector-set ScreenOrientation plus four private autorotation flags for
 * the landscape and portrait directions.
 */
using UnityEngine;

namespace Assets.Scripts.Common.CommonComps.MiscComps
{
    public class RestrictedOrientationScene : MonoBehaviour
    {
        public ScreenOrientation orientation;

        private bool autorotateToLandscapeLeft;
        private bool autorotateToLandscapeRight;
        private bool autorotateToPortrait;
        private bool autorotateToPortraitUpsideDown;
    }
}
