/*
 * Pan-and-zoom board for the puzzle, built on SmUIMoveZoom; it remembers the starting minimum
 * scale as fitScale, tweens the zoom and lets pieces lock its updates while they are held.
 */
using Assets.Scripts.Common.CommonUI.UIComps;
using DG.Tweening;
using UnityEngine;

namespace Assets.Scripts.Games.JigsawPuzzle
{
    public class JigsawMagnetView : SmUIMoveZoom
    {
        public float fitScale = 1f;
        
        protected override void VirtualStart()
        {
            base.VirtualStart();
            // The base minimum becomes the fit scale, and lowering the minimum to 0.3 allows
            // zooming further out.
            fitScale = minScale;
            minScale = 0.3f;
        }

        public void OnScrollPosChanged(Vector2 pos)
        {
            Debug.Log("pos : " + pos.x + "  : " + pos.y );
        }

        public override void SetTargetAnchor(Vector2 pos)
        {
            base.SetTargetAnchor(pos);
        }

        public override void SetTargetScale(float scale)
        {
            base.SetTargetScale(scale);
        }

        public void SetScaleWithTween(float scale)
        {
            // currScale is set at once while the transform tweens over 0.4 s.
            currScale = scale;
            target.DOScale(scale, 0.4f);
        }

        public void SetLock(bool val)
        {
            _lockUpdate = val;
        }
    }
}
