using Assets.Scripts.Games.CaveRun.gameModel;
using DG.Tweening;
using UnityEngine;

namespace Assets.Scripts.Games.CaveRun.gameWord.collectable
{
    public class CaveRunCollactableBase : MonoBehaviour
    {

        void OnCollisionEnter2D(Collision2D collision)
        {
            var scn = CaveRunPlayScene.ins;
            if (!scn.isPlaying) return;
            
            var char_n = CaveRunPlayScene.ins.character;
            if (collision.gameObject.name == char_n.name)
            {
                CharacterCollisionAction();
            }

        }

        void CharacterCollisionAction()
        {

        }

        /// <summary>
        /// Every trigger contact counts as a coin, with no check on who touched it. The object
        /// stays alive for the 1s shrink, so it can keep counting more pickups until it is
        /// destroyed.
        /// </summary>
        void OnTriggerEnter2D(Collider2D collision)
        {
            CaveRunPlayScene.ins.collectedCoinCount.Value++;
            CaveRunPlayScene.ins.caveSfx.Play("Coin_Pick_Up_03");
            transform.DOScale(new Vector3(.01f, .01f, .01f),1f).OnComplete(
                () =>
                {
                    Destroy(gameObject);
                }
                );
        }

    }
}
