/*
 * Moves a renderer so that a sprite cut to a frame's region alone appears where that region sits
 * inside the full frame. InitController must run first: it stores the renderer, takes its current
 * local position as the base and creates the per-frame cache that UpdatePosition fills. The update
 * methods do nothing outside Play mode.
 */
using DG.Tweening;
using Assets.Scripts.Common.FlashToUnity.F2UDm;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Common.FlashToUnity.F2UAnimComps
{
    public class F2UWordPositionController : F2UPositionControllerBase
    {
        private SpriteRenderer targetRenderer;
        private float ppu;

        private Dictionary<int, Vector3> positionMap;
     
        public void InitController(SpriteRenderer targetRenderer)
        {
            this.targetRenderer = targetRenderer;
            initialPosition = targetRenderer.transform.localPosition;
            positionMap = new Dictionary<int, Vector3>();
        }

        public override void UpdatePosition(F2UFrame frame)
        {
            if (!Application.isPlaying) { return; }
            Vector3 v;
            if (!positionMap.TryGetValue(frame.index, out v))
            {
                // Pixels per unit is read only when a frame is first computed, so cached offsets
                // keep the value from that moment.
                ppu = targetRenderer.sprite.pixelsPerUnit;
                float frameX = frame.frameX * -1;
                float frameY = frame.frameY * -1;

                F2URegion reg = frame.region;

                int regionWidth = reg.width;
                int regionHeight = reg.height;

                var frameWidth = frame.frameWidth;
                var frameHeight = frame.frameHeight;

                float halfW = frameWidth * 0.5f ;

                // Offset of the region's centre from the frame's centre, with y pointing up. Frame
                // 100x80, frameX -10, frameY -5 and region 40x30 give x = -50 + 10 + 20 = -20 and
                // y = 40 - 5 - 15 = 20, which is (-0.2, 0.2) units at 100 pixels per unit.
                frameY = frameHeight * 0.5f - frameY - regionHeight * 0.5f ;
                frameX = -halfW + frameX + regionWidth * 0.5f;

                float newX = (float)frameX / ppu;
                float newY = (float)frameY / ppu;
                v = initialPosition + new Vector3(newX, newY, 0);
                // Keyed by frame.index, so frames that share an index share a position.
                positionMap[frame.index] = v;
            }

            targetRenderer.transform.localPosition = v;
        }

        public void UpdatePosition3(F2UFrame frame)
        {
            if (!Application.isPlaying) { return; }
            // Recomputes on every call without the cache and offsets by the region's bottom-left
            // corner measured from the frame's bottom-left; the example frame gives (10, 45)
            // pixels.
            ppu = targetRenderer.sprite.pixelsPerUnit;
            float frameX = frame.frameX * -1;
            float frameY = frame.frameY * -1;

            F2URegion reg = frame.region;

            int regionW = reg.width;
            int regionH = reg.height;

            var frameW = frame.frameWidth;
            var frameH = frame.frameHeight;

            frameY = frameH - frameY - regionH;

            float halfW = frameW * 0.5f ;
            float halfH = frameH * 0.5f / ppu;

            halfW = halfW / ppu;

            float newX = (float)frameX / ppu;
            float newY = (float)frameY / ppu;
            Vector3 v = initialPosition + new Vector3(newX, newY, 0) * 1;

            targetRenderer.transform.localPosition = v;
        }

        public void UpdatePosition2(F2UFrame frame)
        {
            if (!Application.isPlaying) { return; }
            // Recomputes on every call, keeping the offsets' signs: the example frame gives x = 50
            // - (-10) = 60 and y = 40 - (80 + 5 - 30) = -15 pixels.
            ppu = targetRenderer.sprite.pixelsPerUnit;
            float frameX = frame.frameX * 1;
            float frameY = frame.frameY * 1;

            F2URegion reg = frame.region;

            int regionWidth = reg.width;
            int regionHeight = reg.height;

            var frameWidth = frame.frameWidth;
            var frameHeight = frame.frameHeight;

            frameY = frameHeight - frameY - regionHeight;
            float halfW = frameWidth * 0.5f;
            float halfH = frameHeight * 0.5f;

            frameX = halfW - frameX;
            frameY = halfH - frameY;



            float newX = (float)frameX / ppu;
            float newY = (float)frameY / ppu;
            Vector3 v = initialPosition + new Vector3(newX, newY, 0);

            targetRenderer.transform.localPosition = v;
        }
    }
}
