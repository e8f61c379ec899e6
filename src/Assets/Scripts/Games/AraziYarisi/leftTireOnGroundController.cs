/*
 * Tracks whether this tire touches ground-tagged colliders and stores the result in the car's
 * carOnGround flag, which decides whether gas and brake play dust.
 */
using UnityEngine;

namespace Assets.Scripts.Games.AraziYarisi
{
    public class leftTireOnGroundController : MonoBehaviour
    {
        public CarController carController;

        private void OnCollisionEnter2D(Collision2D collision)
        {
            
                if (collision.gameObject.CompareTag("AraziYarisiGround"))
                {

                // Contacts are not counted, so leaving one of two touching ground colliders clears
                // the flag.
                carController.GetComponent<CarController>().carOnGround = true;
            }
        }
        private void OnCollisionExit2D(Collision2D collision)
        {
                // Only leaving a ground-tagged collider clears the flag.
                if (collision.gameObject.CompareTag("AraziYarisiGround"))
                    carController.GetComponent<CarController>().carOnGround = false;
        }
    }
}
