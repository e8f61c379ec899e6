/*
 * Holds a sprite renderer and a camera. If no camera is assigned in the inspector, Start takes the
 * front camera from the scene mediator.
 */
using Assets.Scripts.Games.Common.Game2D;
using App.EvneMex;
using UnityEngine;

namespace Assets.Scripts.Games.Common.Game2D.PwSprite
{
    public class FxSpriteRenderer : MonoBehaviour
    {
        public Camera cam;

        public SpriteRenderer renderer;

        void Start()
        {
            if (cam == null)
            {
                cam = global::App.EvneMex.SceneMediator.ins.sceneCompManager.GetFrontCamera();
            }
        }

        public void SetBounds(FxBound bound)
        {
        }
    }
}
