/*
 * Pairs a Unity Sprite with a float scale.
 */
using UnityEngine;

namespace Lms.Elifba {
    public struct EbSprite{
        public Sprite sprite;
        public float scale;
    }
}
