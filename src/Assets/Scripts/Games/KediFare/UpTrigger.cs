/*
 * Wall sensor: while it overlaps an object tagged "wall", it holds the enemy's
 * Enemy2Controller.UpTrigger true, which sends that enemy rightward, and clears it on exit.
 */
using UnityEngine;

namespace Assets.Scripts.Games.KediFare
{
    public class UpTrigger : MonoBehaviour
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
                // enemy must carry an Enemy2Controller, which is looked up on each contact.
                enemy.GetComponent<Enemy2Controller>().UpTrigger = true;
            }
        }

        void OnTriggerExit2D(Collider2D collision)
        {

            if (collision.gameObject.CompareTag("wall"))
            {
                enemy.GetComponent<Enemy2Controller>().UpTrigger = false;
            }
        }
    }
}
