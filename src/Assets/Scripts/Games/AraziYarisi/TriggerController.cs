/*
 * Relays trigger overlap to the car: any collider entering sets the car's isTrigger, which drives
 * CarController's tip-over countdown, and any exit clears it.
 */
using UnityEngine;

namespace Assets.Scripts.Games.AraziYarisi
{
    public class TriggerController : MonoBehaviour
    {
        public GameObject Car;

        private void Start()
        {

        }

        private void Update()
        {

        }

        private void OnTriggerEnter2D(Collider2D collision)
        {
            Debug.Log("TriggerController OnTriggerEnter2D collision with " + collision.gameObject.name + " / tag = " + collision.tag);
            // There is no tag filter and overlaps are not counted, so leaving one of two
            // overlapping colliders clears the flag.
            Car.GetComponent<CarController>().isTrigger = true;
        }

        private void OnTriggerExit2D(Collider2D collision)
        {
            Debug.Log("TriggerController OnTriggerExit2D collision with " + collision.gameObject.name + " / tag = " + collision.tag);
            Car.GetComponent<CarController>().isTrigger = false;
        }
    }
}
