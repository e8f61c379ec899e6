/*
 * Loads a sprite from the bundle by name and returns a cloned copy of its texture.
 */
using FENBETO.PixelWorks;
using UnityEngine;

namespace App.EvneMex.Helpers
{
    public static class BundleResExtension
    {
        public static Texture2D LoadCopyTexture(this BundleResDm target, string fileName)
        {
            return PwTextureCropper.CloneTexure(target.LoadAsset<Sprite>(fileName).texture);
        }
    }
}
