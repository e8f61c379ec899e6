/*
 * Holds a rectangle's width, heigh, start X and Y and four side paddings as plain floats, with no
 * checks.
 */
using UnityEngine;
namespace Assets.Scripts.Games.Common.Game2D.PwSprite {
    public struct FxBound {
        public float width;
        public float heigh;
        public float startX;
        public float startY;
        public float paddingTop;
        public float paddingBottom;
        public float paddingLeft;
        public float paddingRight;
    }
}
