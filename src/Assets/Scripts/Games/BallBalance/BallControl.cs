/*
 * Moves the player ball of the balance game and reports its contacts to the game manager. Each
 * frame, while the manager's Instance exists and gameOver is false, it adds force from the tilted
 * device (only when the manager's isAccel is set), from any speed-boost zone the ball is inside
 * and from the keyboard axes. LateUpdate then moves the camera by the offset recorded in Awake.
 * Triggers score collectables or report a fall, and RespawnBall returns the ball to where it was
 * placed.
 */
using UnityEngine;

namespace Assets.Scripts.Games.BallBalance
{
    public class BallControl : MonoBehaviour
    {
        private Rigidbody rb;
        public float ballSpeed;
        public GameObject camera;
        private Vector3 offset;
        private Vector3 ballStartPosition;
        public GameObject[] collectables;
        public bool isFlat = true;
        /// <summary>
        /// False while the ball is inside the matching boost trigger, so false means a push is
        /// applied.
        /// </summary>
        private bool speedBoost1 = true;
        private bool speedBoost2 = true;

        public float speedBoostValueZ;
        public float speedBoostValueX;

        private void Awake()
        {
            ballStartPosition = transform.position;
            offset = camera.transform.position - transform.position;
            rb = GetComponent<Rigidbody>();
        }

        private void LateUpdate()
        {
            // Runs after the frame's movement so the camera keeps the distance it had in Awake.
            camera.transform.position = transform.position + offset;
        }

        void Update()
        {
            if (!BallBalanceGameManager.Instance || BallBalanceGameManager.Instance.gameOver)
            {
                return;
            }

            //Phone accel
            Vector3 dir = Input.acceleration;
            if(isFlat)
            {
                // When isFlat is set, the accelerometer vector is turned 135 degrees about X
                // before it is used.
                dir = Quaternion.Euler(135, 0, 0) * dir;
            }
          
            if (BallBalanceGameManager.Instance.isAccel)
            {
                rb.AddForce(dir * ballSpeed);
            }

            // A boost zone adds a constant force every frame along world Z (speedBoost1) or world
            // X (speedBoost2) until the ball leaves it.
            if (!speedBoost1)
            {
                rb.AddForce(0, 0, speedBoostValueZ);
            }
            if (!speedBoost2)
            {
                rb.AddForce(speedBoostValueX, 0, 0);
            }

            if (BallBalanceGameManager.Instance.gameOver)
            {
                return;
            }

            float moveHorizantal = Input.GetAxis("Horizontal");
            float moveVertical = Input.GetAxis("Vertical");
            Vector3 movement = new Vector3(moveHorizantal, 0.0f, moveVertical);
            // Keyboard force is added on top of the tilt force, with the same ballSpeed factor.
            rb.AddForce(movement * ballSpeed);
        }

        private void FixedUpdate()
        {

        }

        private void OnTriggerEnter(Collider other)
        {
           
            // The collectable check comes first, so an object that has the collectable component
            // and the Ground tag counts only as a pickup. Deactivating the object keeps it from
            // scoring twice.
            if (other.gameObject.GetComponent<BallBalanceCollectables>())
            {
                BallBalanceCollectables item = other.gameObject.GetComponent<BallBalanceCollectables>();
                other.gameObject.SetActive(false);
                BallBalanceGameManager.Instance.UpdateScore(item.GetPoint());
                BallBalanceGameManager.Instance.TakeCollectable(item);
                BallBalanceGameManager.Instance.PlaySFX("BallBalance_Collactables");
            }
            else if (other.gameObject.CompareTag("Ground"))
            {
                BallBalanceGameManager.Instance.OnBallFall();
  
                BallBalanceGameManager.Instance.PlaySFX("BallBalance_Die");
            }

            if (other.gameObject.CompareTag("speedBoost1"))
            {
                speedBoost1 = false;
            }
            if (other.gameObject.CompareTag("speedBoost2"))
            {
                speedBoost2 = false;
            }
            
        }

        private void FallingSoundEfect()
        {
            BallBalanceGameManager.Instance.PlaySFX("BallBallance_DusmeEfekt");
        }

        private void OnTriggerExit(Collider other)
        {
            if (other.gameObject.tag == "speedBoost1")
            {
                speedBoost1 = true;
            }
            if (other.gameObject.tag == "speedBoost2")
            {
                speedBoost2 = true;
            }
            
        }

        public void StopBall()
        {
            rb.velocity = Vector3.zero;
            rb.angularVelocity = Vector3.zero;
            // Gravity stays off after StopBall, so the ball hangs in place until RespawnBall turns
            // gravity back on.
            rb.useGravity = false;
        }

        public void RespawnBall()
        {
            StopBall();
            rb.useGravity = true;
            transform.position = ballStartPosition;
        }
    }
}
