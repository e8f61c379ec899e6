// Stand-in for SpriteGlow.SpriteGlowEffect (Sprite Glow asset, with the project's FadeIn/FadeOut): holds the glow
// settings; FadeIn turns the glow on and FadeOut turns it off.
using UnityEngine;

namespace SpriteGlow
{
    public class SpriteGlowEffect : MonoBehaviour
    {
        public Color GlowColor = Color.white;
        public float GlowBrightness = 2f;
        public int OutlineWidth = 1;
        public float AlphaThreshold = 0.01f;
        public bool DrawOutside;
        public bool EnableInstancing;

        public void FadeIn() => enabled = true;
        public void FadeOut() => enabled = false;
    }
}
