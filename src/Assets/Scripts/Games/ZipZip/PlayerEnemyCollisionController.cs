/*
 * When this collider's trigger touches a Stars object of type Enemy, it lowers the manager's
 * health and plays the hit sound; other star types are left to BodyController.
 */
using UnityEngine;

namespace Assets.Scripts.Games.ZipZip
{
    public class PlayerEnemyCollisionController : MonoBehaviour
    {
        private void OnTriggerEnter2D(Collider2D collision)
        {
            Stars star = collision.gameObject.GetComponent<Stars>();
            if (star != null && star.type == Stars.StarType.Enemy)
            {
                ZipZipGameManager.Instance.LoseHealth();
                ZipZipGameManager.Instance.PlaySFX(ZipZipGameManager.ZipZipSFX.HealthLost);
            }
        }
    }
}
