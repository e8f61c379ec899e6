/*
 * A ship that stays still until anything collides with it, then moves along X at speed every
 * frame. On entering a trigger tagged "shipstop", all its Rigidbody2D motion is frozen.
 */
using UnityEngine;

namespace Assets.Scripts.Games.DenizMacerasi
{
    public class Level1Ship : MonoBehaviour {
        Rigidbody2D rb;
        public float speed;
        public bool on;
        void Start () {
            on = false;
            rb = GetComponent<Rigidbody2D>();
        }
	
        void Update () {
            if(on)
            {
                // Velocity is reapplied every frame while on is true; only the freeze constraints
                // stop it.
                rb.velocity = new Vector2(speed, 0f);
            }
        }

        void OnCollisionEnter2D(Collision2D collision)
        {
            on = true;
        }

        void OnTriggerEnter2D(Collider2D collision)
        {
            if(collision.gameObject.CompareTag("shipstop"))
            {
                Debug.Log("sad");

                rb.constraints = RigidbodyConstraints2D.FreezeAll;
            }
        }
    }
}
