/*
 * Handles the player body's trigger contacts with star objects. A Big star ends the level as a
 * win. Any type other than Big and Enemy adds its points, counts as collected, is destroyed, and
 * plays a fly-to-corner animation and a sound. Enemy stars are left to
 * PlayerEnemyCollisionController.
 */
using UnityEngine;

namespace Assets.Scripts.Games.ZipZip
{
    public class BodyController : MonoBehaviour
    {
        void Start()
        {
        }

        void Update()
        {
        }

        private void OnTriggerEnter2D(Collider2D collision)
        {
            Debug.Log("trigger çalışıyor");

            Stars star = collision.gameObject.GetComponent<Stars>();

            if (star)
            {
                if (star.type == Stars.StarType.Big)
                {
                    ZipZipGameManager.Instance.GameOver(true);
                    Debug.Log("Next");
                }
                else if (star.type != Stars.StarType.Enemy) 
                {
                    ZipZipGameManager.Instance.UpdateScore(star.GetPoint());
                    ZipZipGameManager.Instance.IncrementTotalCollectedStars();
                    // Destroy takes effect at the end of the frame, so the position read on the
                    // next line is still valid.
                    Destroy(collision.gameObject);
                    ZipZipGameManager.Instance.ShowStarCollectAnimation(star.type, collision.gameObject.transform.position);

                    Debug.Log("start");
                    ZipZipGameManager.Instance.PlaySFX(ZipZipGameManager.ZipZipSFX.StarCollect);
                }
            }
        }

    }
}
