/*
 * Copies whether this 2D trigger overlaps an object tagged "wall" into the DownTrigger flag of the
 * Enemy2Controller on the assigned enemy, setting it on enter and clearing it on exit.
 */
using UnityEngine;

namespace Assets.Scripts.Games.KediFare
{
    public class DownTrigger : MonoBehaviour
    {
        public GameObject enemy;
        void Start()
        {

        }

        void Update()
        {

        }
        private void OnTriggerEnter2D(Collider2D collision)
        {
            if (collision.gameObject.CompareTag("wall"))
            {
                enemy.GetComponent<Enemy2Controller>().DownTrigger = true;
            }
        }
        private void OnTriggerExit2D(Collider2D collision)
        {
            if (collision.gameObject.CompareTag("wall"))
            {
                // Leaving any one wall clears the flag, even if another wall collider still
                // overlaps the trigger.
                enemy.GetComponent<Enemy2Controller>().DownTrigger = false;
            }
        }
    }
}
