using UnityEngine;

namespace Assets.Scripts.Games.Sapan
{
    /// <summary>
    /// A target crate of a slingshot level. A launched cannonball that strikes it breaks it: the
    /// crate leaves the manager's crate list and is destroyed.
    /// </summary>
    public class Crate : MonoBehaviour
    {
        private bool exploded;

        private void OnCollisionEnter2D(Collision2D collision)
        {
            if (exploded)
                return;

            var cannonball = collision.gameObject.GetComponent<Cannonball>();
            if (cannonball == null || !cannonball.launched)
                return;

            exploded = true;
            SapanGameManager.Instance.PlaySFX(SapanGameManager.SapanSFX.CrateHit);
            SapanGameManager.Instance.PlaySFX(SapanGameManager.SapanSFX.CrateExplosion);
            SapanGameManager.Instance.RemoveCrate(this);
            Destroy(gameObject);
        }
    }
}
