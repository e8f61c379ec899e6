/*
 * Starts the body with a fixed velocity and flips it on contact: hitting moveObject1 sets the
 * negated velocity and hitting moveObject2 restores the original, so the body shuttles between the
 * two markers.
 */
using UnityEngine;

namespace Assets.Scripts.Games.BallBalance
{
    public class moveZ : MonoBehaviour
    {
        public Rigidbody rb;
        public float speedZ;
        public float speedX;
        public float speedY;

        void Awake()
        {
            rb = this.GetComponent<Rigidbody>();
            rb.velocity = new Vector3(speedX, speedY, speedZ);
        }

        void Start()
        {

        }

        void Update()
        {

        }

        private void OnCollisionEnter(Collision collision)
        {
            if (collision.gameObject.CompareTag("moveObject1"))
            {
                // Velocity is set only here and in Awake; between hits the body keeps whatever
                // velocity the physics gives it.
                rb.velocity = new Vector3(-speedX, -speedY, -speedZ);
            }
            else if(collision.gameObject.CompareTag("moveObject2"))
            {
                rb.velocity = new Vector3(speedX, speedY, speedZ);
            }
        }
        
    }
}
