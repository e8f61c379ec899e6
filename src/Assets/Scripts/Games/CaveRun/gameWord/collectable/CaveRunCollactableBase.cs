/*
 * A coin pickup: character contact through the trigger raises the scene's collected-coin count,
 * plays the pickup sound and shrinks the coin to nothing before destroying it. Contact through a
 * solid collision checks the scene and character but has no effect.
 */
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
            // The character is recognised by its GameObject name, not by component or tag.
            if (collision.gameObject.name == char_n.name)
            {
                CharacterCollisionAction();
            }

        }

        void CharacterCollisionAction()
        {

        }

        /// <summary>
        /// Stays true for the whole shrink, since nothing disables the collider during the tween.
        /// </summary>
        private bool collected;

        /// <summary>
        /// Only the character's trigger contact counts as a coin, once.
        /// The object stays alive for the 1s shrink and is then destroyed.
        /// </summary>
        void OnTriggerEnter2D(Collider2D collision)
        {
            var scn = CaveRunPlayScene.ins;
            if (collected) return;
            if (collision.gameObject.name != scn.character.name) return;
            collected = true;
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
