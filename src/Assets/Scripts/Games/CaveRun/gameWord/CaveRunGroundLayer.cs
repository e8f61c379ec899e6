/*
 * Tells the play scene, through OnHitGround, when the scene's character touches this layer; the
 * match is by GameObject name, and nothing happens without a scene instance.
 */
using UnityEngine;

namespace Assets.Scripts.Games.CaveRun.gameWord
{
    public class CaveRunGroundLayer : MonoBehaviour
    {
        void OnCollisionEnter2D(Collision2D collision)
        {

            if (CaveRunPlayScene.ins)
            {
                var ch = CaveRunPlayScene.ins.character;
                if (collision.gameObject.name == ch.name)
                {
                    CaveRunPlayScene.ins.OnHitGround();
                }
            }

        }
    }
}
