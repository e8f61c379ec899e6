/*
 * Spins a coin about its Y axis. When something with a PlayerController enters its trigger, it
 * plays the coin sound, adds one coin to the manager's count and removes itself.
 */
using UnityEngine;

namespace Assets.Scripts.Games.DenizMacerasi
{
    public class Coin : MonoBehaviour {

        void Start () {
	
        }
	
        void Update () {
            // 180 × 3 gives 540 degrees per second, independent of frame rate.
            transform.Rotate(new Vector3(0, 180 * Time.deltaTime * 3, 0));
        }

        private void OnTriggerEnter2D(Collider2D collision)
        {
            var playerController = collision.gameObject.GetComponent<PlayerController>();
            if (playerController)
            {
                playerController.PlaySFXSound(PlayerController.DenizMacerasiSFXTypes.Coin);
                DenizMacerasiGameManager.Instance.updateCoinScore(1);
                Destroy(this.gameObject);
            }
        }
    }
}
