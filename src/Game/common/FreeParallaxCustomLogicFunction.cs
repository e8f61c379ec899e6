/*
 * Delegate for custom parallax element repositioning, given the parallax, element, amount, object
 * and renderer.
 */
using UnityEngine;

namespace Game.common {
    public delegate void FreeParallaxElementRepositionLogicFunction(FreeParallax p, FreeParallaxElement element, float amount,
        GameObject obj, Renderer r);
}
