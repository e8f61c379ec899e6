/*
 * Drives the ship at a constant speed along x by setting its velocity every frame. Once it enters
 * a trigger tagged "shipstop", all position and rotation constraints freeze it, so the velocity
 * set afterwards no longer moves it.
 */
namespace Assets.Scripts.Games.DenizMacerasi {
    using UnityEngine;

    public class ShipController : MonoBehaviour
    {
        Rigidbody2D rb;
        public float speed;
        public bool isPlayerOn;

        // Start is called before the first frame update
        void Start() {
            rb = GetComponent<Rigidbody2D>();
        }

        // Update is called once per frame
        void Update() {
            rb.velocity = new Vector2(speed, 0f);
        }

        private void OnTriggerEnter2D(Collider2D collision) {
            if (collision.gameObject.CompareTag("shipstop")) {
                Debug.Log("sad");
                rb.constraints = RigidbodyConstraints2D.FreezePositionX | RigidbodyConstraints2D.FreezePositionY | RigidbodyConstraints2D.FreezeRotation;
            }
        }
    }
}
