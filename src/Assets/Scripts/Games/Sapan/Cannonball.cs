using UnityEngine;

namespace Assets.Scripts.Games.Sapan
{
    /// <summary>
    /// A ball of the slingshot. It is held by the slingshot (kinematic) until Fire hands it to
    /// physics; once it comes to rest, or has flown for MAX_FLIGHT_TIME seconds, it is disposed and
    /// leaves the manager's ball list, which loads the next ball.
    /// </summary>
    public class Cannonball : MonoBehaviour
    {
        public bool launched;
        public bool disposed;

        private const float MAX_FLIGHT_TIME = 5f;
        private const float MIN_REST_TIME = 1f;
        private const float REST_SPEED = 0.1f;

        private Rigidbody2D rb;
        private float flightTime;

        void Awake()
        {
            rb = GetComponent<Rigidbody2D>();
            rb.bodyType = RigidbodyType2D.Kinematic;
        }

        /// <summary>
        /// Launches the ball toward the slingshot's fire point; the further it was pulled back,
        /// the stronger the push.
        /// </summary>
        public void Fire(float launchPower)
        {
            if (launched)
                return;
            launched = true;
            flightTime = 0;

            Vector2 pull = SapanGameManager.Instance.sapanObj.sapanFiringPos.position - transform.position;
            rb.bodyType = RigidbodyType2D.Dynamic;
            rb.AddForce(pull * launchPower, ForceMode2D.Impulse);
        }

        void Update()
        {
            if (!launched || disposed)
                return;

            flightTime += Time.deltaTime;
            bool atRest = flightTime > MIN_REST_TIME && rb.velocity.magnitude < REST_SPEED;
            if (atRest || flightTime > MAX_FLIGHT_TIME)
            {
                disposed = true;
                SapanGameManager.Instance.RemoveCannonball(this);
            }
        }
    }
}
