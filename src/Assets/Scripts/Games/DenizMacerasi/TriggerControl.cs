namespace Assets.Scripts.Games.DenizMacerasi {
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// Ground sensor for the player: sets onGround from trigger contacts with objects tagged
    /// "ground".
    /// </summary>
    public class TriggerControl : MonoBehaviour

    {
        public GameObject player;
        public float speed;

        // Start is called before the first frame update
        void Start() {

        }

        // Update is called once per frame
        void Update() {

        }

        private void OnTriggerEnter2D(Collider2D collision) {

            if (collision.gameObject.CompareTag("ground")) {
                player.GetComponent<PlayerController>().onGround = true;
            }
        }

        private void OnTriggerExit2D(Collider2D collision) {
            // Clears onGround when a collider tagged "ground" leaves.
            if (collision.gameObject.CompareTag("ground")) {
                player.GetComponent<PlayerController>().onGround = false;
            }
        }
    }
}
