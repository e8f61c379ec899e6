/*
 * Drives the brick-breaker ball. While it is not in play, it is pinned to the paddle each frame
 * and is launched by the Jump button or by a click on the ball; after that, physics moves it. A
 * collision with a tagged brick either steps a multi-hit brick down, or destroys the brick, rolls
 * for a falling bonus, spawns an explosion and reports score and removal to the game manager
 * singleton. Leaving the camera view costs a life. BrickBreakerGameManager.Instance must be set
 * before the first Update, since every frame reads its gameOver flag.
 */
using UnityEngine;

namespace Assets.Scripts.Games.BrickBreaker
{
    public class BallScript : MonoBehaviour
    {

        public Rigidbody2D rb;
        /// <summary>
        /// True from launch until the ball is lost; Update checks it so that a launch happens only
        /// once per serve.
        /// </summary>
        public bool inPlay=false;
        /// <summary>
        /// Set by a click on the ball and consumed by Update as a launch request; cleared whenever
        /// the ball is lost or the game ends.
        /// </summary>
        public bool controlMove = false;
        public Transform paddle;
        public PaddleScript paddleScript;
        public Transform explosion1;
        public Transform explosion2;
        public Transform explosion3;

        public Transform powerup;
        public Transform powerdown;
        public Transform firepower;
        public Transform speedUpBall;
        public Transform speedDownBall;


        /// <summary>
        /// Upward force applied once on launch, in AddForce's default ForceMode2D.Force mode.
        /// </summary>
        private float defaultForce = 300f;

        // Start is called before the first frame update
        public void Start()
        {
            rb = GetComponent<Rigidbody2D>();

        }

        // Update is called once per frame
        public void Update()
        {
            if (BrickBreakerGameManager.Instance.gameOver)
            {
                // On game over the ball is parked on the paddle and both flags are cleared, so
                // nothing launches until a new level resets gameOver.
                transform.position = paddle.position;
                inPlay = false;
                controlMove = false;
                return;
            }
            if (!inPlay)
            {
                // Velocity is zeroed and position snapped every frame while waiting, so the ball
                // rides with the paddle until launched.
                rb.velocity = Vector2.zero;
                paddleScript.PaddleStart();
                //Top of the paddle
                transform.position = paddle.position;
                BrickBreakerGameManager.Instance.ToggleSendBallButton(true);
            }

            if (Input.GetButtonDown("Jump") && inPlay == false)
            {
                inPlay = true;
                MoveTheBall();
                BrickBreakerGameManager.Instance.ToggleSendBallButton(false);
            }
            // Click launch path; controlMove stays true, but the inPlay check stops it from
            // relaunching until OnBecameInvisible clears both flags.
            if (controlMove && inPlay == false)
            {
                inPlay = true;
                MoveTheBall();
                BrickBreakerGameManager.Instance.ToggleSendBallButton(false);
            }
        }

        public void OnMouseDown()
        {
            controlMove = true;
            // Runs Update immediately, so the click launches the ball in the same frame instead of
            // the next one.
            Update();
        }

        public void MoveTheBall()
        {
            rb.AddForce(Vector2.up * defaultForce);
            BrickBreakerGameManager.Instance.PlaySFX(BrickBreakerSFX.BallThrown);
        }

        public void updateMoveOfBall(float speedUpdate)
        {
            var currentSpeed = rb.velocity;
            // Pushes along the current velocity, so a positive factor speeds the ball up and a
            // negative one slows it; a ball at rest gets no force.
            rb.AddForce(currentSpeed * speedUpdate);
        }

        /// <summary>
        /// Unity calls this when the ball's renderer leaves every camera's view, which here means
        /// the ball dropped out of the playfield.
        /// </summary>
        void OnBecameInvisible()
        {
            rb.velocity = Vector2.zero;
            inPlay = false;
            controlMove = false;
            BrickBreakerGameManager.Instance.UpdateLives(-1);
            BrickBreakerGameManager.Instance.PlaySFX(BrickBreakerSFX.BallFall);

        }

        void OnCollisionEnter2D(Collision2D other)
        {
            if (other.transform.CompareTag("brick1hit") || other.transform.CompareTag("brick2hit") || other.transform.CompareTag("brick3hit"))
            {
                BrickScript bri = other.gameObject.GetComponent<BrickScript>();

                // Multi-hit bricks only lose a hit here; a brick is destroyed on the hit that
                // finds hitsToBreak at 1 or less.
                if (bri.hitsToBreak > 1)
                {
                    bri.BreakBrick();
                    BrickBreakerGameManager.Instance.PlaySFX(BrickBreakerSFX.BrickHit);
                    return;
                }

                // Integer Range excludes the upper bound, so this is 1 to 150: 1-15 power-up,
                // 16-30 power-down (10% each), 31-40 fire power, 41-45 ball speed-up, 46-50 ball
                // speed-down, and 51-150, two thirds of rolls, drop nothing.
                int randomItemIndex = Random.Range(1, 151);

                if (randomItemIndex <= 15)
                {
                    Instantiate(powerup, other.transform.position, other.transform.rotation);
                }

                if (randomItemIndex > 15 && randomItemIndex <= 30)
                {
                    Instantiate(powerdown, other.transform.position, other.transform.rotation);
                }

                if (randomItemIndex > 30 && randomItemIndex <= 40)
                {
                    Instantiate(firepower, other.transform.position, other.transform.rotation);
                }

                if (randomItemIndex > 40 && randomItemIndex <= 45)
                {
                    Instantiate(speedUpBall, other.transform.position, other.transform.rotation);
                }

                if (randomItemIndex > 45 && randomItemIndex <= 50)
                {
                    Instantiate(speedDownBall, other.transform.position, other.transform.rotation);
                }

                if (other.transform.CompareTag("brick1hit"))
                {
                    var explosion = Instantiate(explosion1, other.transform.position, other.transform.rotation);
                    Destroy(explosion.gameObject, 2.5f);
                }

                if (other.transform.CompareTag("brick2hit"))
                {
                    var explosion = Instantiate(explosion2, other.transform.position, other.transform.rotation);
                    Destroy(explosion.gameObject, 2.5f);
                }

                if (other.transform.CompareTag("brick3hit"))
                {
                    var explosion = Instantiate(explosion3, other.transform.position, other.transform.rotation);
                    Destroy(explosion.gameObject, 2.5f);
                }

                Destroy(other.gameObject);

                // Score is the brick's points times 100, so a 3-point brick adds 300.
                BrickBreakerGameManager.Instance.UpdateScore(bri.points * 100);
                BrickBreakerGameManager.Instance.DestroyBrick(bri);
                BrickBreakerGameManager.Instance.PlaySFX(BrickBreakerSFX.BrickExplosion);
                return;
            }
            // Any other contact, such as the paddle or walls, plays the bounce sound, but only
            // while the ball is in play.
            if (inPlay)
            {
                BrickBreakerGameManager.Instance.PlaySFX(BrickBreakerSFX.PaddleHit);
            }
        }
    }
}
