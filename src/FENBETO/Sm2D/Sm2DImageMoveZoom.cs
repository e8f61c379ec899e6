/*
 * Applies the shared move and zoom behaviour to a UI Image, reporting the image's RectTransform
 * size as the content size for pinch and bound checks.
 */
using Assets.Scripts.Common.Events;
using System;
using UnityEngine;
using UnityEngine.UI;
using CommonUnityEvents = Assets.Scripts.Common.Events.CommonUnityEvents;

namespace FENBETO.Sm2D {

    public class Sm2DImageMoveZoom : Sm2DMoveZoom {
        public Image image;
        RectTransform targetRectTr;
        public RectTransform containerRect;
        /// <summary>
        /// Reads bounds from the four milestone transforms only when containerRect is assigned;
        /// Awake runs before Start, so this happens first.
        /// </summary>
        void Awake() {
            targetRectTr = image.transform as RectTransform;
            if (containerRect!=null) {
                boundMinX = mile_stone_left.transform.position.x;
                boundMaxX = mile_stone_right.transform.position.x;
                boundMinY = mile_stone_bottom.transform.position.y;
                boundMaxY = mile_stone_top.transform.position.y;
                boundHeight = Math.Abs(boundMaxY - boundMinY);
                boundWidth = Math.Abs(boundMaxX - boundMinX);
            }
        }
        /// <summary>
        /// rect.size is in the RectTransform's local units, without its scale applied.
        /// </summary>
        public override Vector2 contentSize {
            get {

                return targetRectTr.rect.size;
            }
        }

    }
}
