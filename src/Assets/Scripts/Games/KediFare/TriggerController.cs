/*
 * Wall sensor: while it overlaps an object tagged "wall", it holds the enemy's
 * EnemyController.rightTrigger true, which reverses the enemy and mirrors its sprite, and clears
 * it on exit.
 */
using UnityEngine;

namespace Assets.Scripts.Games.KediFare
{
    public class TriggerController : MonoBehaviour
    {
        public GameObject enemy;

        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }

        void OnTriggerEnter2D(Collider2D collision)
        {

            if (collision.gameObject.CompareTag("wall"))
            {
                // enemy must carry an EnemyController, which is looked up on each contact.
                enemy.GetComponent<EnemyController>().rightTrigger = true;
            }
        }

        void OnTriggerExit2D(Collider2D collision)
        {

            if (collision.gameObject.CompareTag("wall"))
            {
                enemy.GetComponent<EnemyController>().rightTrigger = false;
            }
        }

    }

}
