// Stand-in for FreeParallax and FreeParallaxElement (Free Parallax asset, global namespace): hold values; nothing
// scrolls.
using System;
using UnityEngine;

public class FreeParallax : MonoBehaviour
{
    public float Speed;
}

[Serializable]
public class FreeParallaxElement
{
}
