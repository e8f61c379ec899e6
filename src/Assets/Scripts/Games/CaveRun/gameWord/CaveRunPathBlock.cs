/*
 * One path tile; InitBlock sets the sprite its renderer draws.
 */
using UnityEngine;

namespace Assets.Scripts.Games.CaveRun.gameWord
{
    public class CaveRunPathBlock : MonoBehaviour
    {
        public SpriteRenderer spriteRenderer;
        public void InitBlock(Sprite sprite)
        {
            spriteRenderer.sprite = sprite;
        }

    }
}
