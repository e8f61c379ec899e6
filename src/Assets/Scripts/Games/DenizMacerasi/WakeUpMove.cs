/*
 * Wakes the shark when the player comes near and drops a stone when the player enters this
 * trigger. Each frame the shark gets velocity (speed, 0) while the player is within 15 units of it
 * on x. Nothing resets that velocity when the player moves away. A collider tagged "player"
 * entering this trigger sets the stone's gravityScale to gravity.
 */
namespace Assets.Scripts.Games.DenizMacerasi {
    using DG.Tweening;
    using global::App.Dm;
    using UnityEngine;

    public class WakeUpMove : MonoBehaviour

    {
        public GameObject shark;
        public GameObject fallingStone;
        private Transform sharkTransform;
        private Rigidbody2D rbS;
        public float speed;                  
        public float gravity;

        void Start() {
            rbS = shark.GetComponent<Rigidbody2D>();
            sharkTransform = shark.GetComponent<Transform>();
        }

        // Update is called once per frame
        void Update()
        {

             if (DenizMacerasiGameManager.Instance) {
                 GameObject player = DenizMacerasiGameManager.Instance.player;
                // Example: with the shark at x = 40, the shark moves while the player is anywhere
                // from x = 25 to x = 55.
                if (player && player.transform.position.x + 15 >= sharkTransform.position.x
                    && player.transform.position.x - 15 <= sharkTransform.position.x) {
                   
                        rbS.velocity = new Vector2(speed, 0);
                    
                }
            }
      
        }

        private void OnTriggerEnter2D(Collider2D collision) {
            if (collision.gameObject.CompareTag("player")) {
                gravityScale();
            }
        }

        private void gravityScale() {
            fallingStone.GetComponent<Rigidbody2D>().gravityScale = gravity;
        }

    }
}
