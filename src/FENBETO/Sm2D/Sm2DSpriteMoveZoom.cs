/*
 * Applies the shared move and zoom behaviour to a sprite, using its renderer's world-space bounds
 * size as the content size.
 */
using UnityEngine;
using UnityEngine.UI;

namespace FENBETO.Sm2D {

    public class Sm2DSpriteMoveZoom : Sm2DMoveZoom {
        public SpriteRenderer contentSpriteRenderer;
  
        void Awake() {
         
        }
        public override Vector2 contentSize {
            get {
                return contentSpriteRenderer.bounds.size;
            }
        }

    }
}
