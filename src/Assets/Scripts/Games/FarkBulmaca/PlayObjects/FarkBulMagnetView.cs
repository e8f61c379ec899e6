/*
 * A pan-and-zoom view that copies every anchor and scale change it applies onto its sibling view's
 * target, so the two pictures stay aligned.
 */
using Assets.Scripts.Common.CommonUI.UIComps;
using UnityEngine;

namespace Assets.Scripts.Games.FarkBulmaca.PlayObjects
{
    public class FarkBulMagnetView : SmUIMoveZoom
    {
        public FarkBulMagnetView siblingView;
        public void OnScrollPosChanged(Vector2 pos)
        {
            Debug.Log($"pos : {pos.x}  : {pos.y}");
        }

        public override void SetTargetAnchor(Vector2 pos)
        {
            base.SetTargetAnchor(pos);
            // The sibling's target is set directly, not through the sibling's own overrides, so
            // the copy does not bounce back here.
            siblingView.target.anchoredPosition = pos;
        }

        public override void SetTargetScale(float scale)
        {
            base.SetTargetScale(scale);
            siblingView.target.localScale = new Vector3(scale, scale, scale);
        }
    }
}
