using Assets.Scripts.Common.Extensions;

namespace Assets.Scripts.Games.BrickBreaker
{
    using System.Collections;
    using UnityEngine;

    /// <summary>
    /// This script manage the paddle movement and bonuses. 
    /// </summary>
    public class PaddleScript : MonoBehaviour
    {
        // Base Paddle Speed (10)
        public float speed = 10f;
        // limit edges of the screen
        public float rightScreenEdge = 7f;
        /// <summary>
        /// X limits the paddle centre is clamped to each frame; the mouse or touch drag in
        /// OnMouseDrag does not clamp, but the next Update pulls the paddle back inside.
        /// </summary>
        public float leftScreenEdge = -7f;
        // seconds the fire power lasts.
        public int secondsToFire = 10;

        /// <summary>
        /// Duration in seconds of both the speed-up and the speed-down effect.
        /// </summary>
        public int secondsForBallSpeed = 10;
        //physical sensitivity of the mouse
        public float paddleSpeedSensor;
        // ball script
        public BallScript bs;
        // count seconds for fire system for power-ups and power-downs
        public int countSecondsForFireSystem;
        /// <summary>
        /// These counters track overlapping timers of each kind: ApplyBonus raises them, each
        /// coroutine lowers them, and only the timer that sees 1 undoes the effect, so a second
        /// pickup extends the effect rather than stacking its reversal.
        /// </summary>
        public int countSecondsForBallSpeedUp;
        public int countSecondsForBallSpeedDown;
        // whether a speed change is currently applied to the ball and awaiting reversal
        private bool ballSpeedUpApplied;
        private bool ballSpeedDownApplied;
        //paddle fire ball image
        public Sprite paddleFire;
        public Sprite paddleNotFire;
        //position of the bullets that will be fired if the fire weapon system is activated
        public Vector2 bulletPos;
        /// <summary>
        /// Bullet spawn points sit 1.15 units either side of the paddle centre and 1 unit above it,
        /// and are recomputed each Update so fire always comes from the paddle's current position.
        /// </summary>
        public Vector2 bulletPos2;
        // Bullet transform from the bullet script.
        public Transform bullet;
        // state of the weapon.
        public bool weaponIsActive;
        // starting position of the paddle.
        private Vector3 PaddleStartTransform;

        /// <summary>
        /// Called when the script state is set to active or enable.
        /// </summary>
        private void Start()
        {
            //start the starting position of the transform as the position of the paddle
            PaddleStartTransform = transform.position;
        }

        /// <summary>
        ///  Start position reset 
        /// </summary>
        public void PaddleStart()
        {
            // Restores the position captured in Start, so it must not be called before Start has
            // run.
            transform.position = PaddleStartTransform;
        }
        
        /// <summary>
        /// Called every frames or rate of Update()
        /// </summary>
        private void Update()
        {
            // After game over the paddle neither moves nor refreshes its bullet positions, and it
            // cannot fire by hand.
            if (BrickBreakerGameManager.Instance.gameOver)
            {
                //return no more movement
                return;
            }

            //start the position of the bullets and converting them to single
            var bulletXpos = System.Convert.ToSingle(transform.position.x + 1.15);
            var bulletYpos = System.Convert.ToSingle(transform.position.y + 1.0);

            var bulletXpos2 = System.Convert.ToSingle(transform.position.x - 1.15);
            var bulletYpos2 = System.Convert.ToSingle(transform.position.y + 1.0);

            //set the position of the bullets
            bulletPos = new Vector2(bulletXpos, bulletYpos);
            bulletPos2 = new Vector2(bulletXpos2, bulletYpos2);

            // if horizontal getaxis is not zero.
            if (Input.GetAxis("Horizontal") != 0)
            {
                //get the horizontal input
                var getmove = Input.GetAxis("Horizontal");

                //move the paddle.
                transform.Translate(Vector2.right * getmove * Time.deltaTime * speed);
            }

            //keep the paddle in the screen
            if (transform.position.x < leftScreenEdge) //if position going out the screen with or less than the left edge
                transform.position = new Vector2(leftScreenEdge, transform.position.y); //keep it in the left edge

            // The clamp comes after the keyboard move so the paddle never finishes a frame outside
            // the edges.
            if (transform.position.x > rightScreenEdge) //if position going out the renmain with the right edge
                transform.position = new Vector2(rightScreenEdge, transform.position.y); // keep it in the right edge 

            //if jump is pressed and firepower is active
            if (Input.GetButtonDown("Jump") && weaponIsActive == true)
            {
                //activate the move the weapon function.
                MoveTheWeapon();
            }
            
            
        }

        /// <summary>
        /// Timer for the fire Power
        /// </summary>
        private IEnumerator TimeLimitedFirePower()
        {
            // Waits the fire duration; pickups that overlap each start their own wait.
            yield return new WaitForSeconds(secondsToFire);
            //if this is the last running fire power timer
            if (countSecondsForFireSystem == 1)
            {
                // weapon is not active
                weaponIsActive = false;
                //paddle turning to the paddle not firing image.
                GetComponent<SpriteRenderer>().sprite = paddleNotFire;
                //Cancel the moving fire ball.
                CancelInvoke("MoveTheWeapon");
            }
            //decrement it down.
            countSecondsForFireSystem--;
        }

        private IEnumerator SpeedUpTheBall()
        {
            yield return new WaitForSeconds(secondsForBallSpeed);
            // Only the last outstanding speed-up timer reverses the +20 that ApplyBonus applied.
            if (countSecondsForBallSpeedUp == 1 && ballSpeedUpApplied)
            {
                Debug.Log("i can still go in");
                // This reverses the change only when a +20 was actually applied.
                bs.updateMoveOfBall(-20);
                ballSpeedUpApplied = false;
            }

            countSecondsForBallSpeedUp--;
        }

        private IEnumerator SpeedDownTheBall()
        {
            yield return new WaitForSeconds(secondsForBallSpeed);
            if (countSecondsForBallSpeedDown == 1 && ballSpeedDownApplied)
            {
                // Only the last outstanding speed-down timer reverses the -20, and only when it
                // was actually applied.
                bs.updateMoveOfBall(20);
                ballSpeedDownApplied = false;
            }

            countSecondsForBallSpeedDown--;
        }

        /// <summary>
        /// moving the fire ball
        /// </summary>
        public void MoveTheWeapon()
        {
            // Instantiate the fire balls.
            Instantiate(bullet as Transform, bulletPos, Quaternion.identity);
            Instantiate(bullet as Transform, bulletPos2, Quaternion.identity);
            // Called by InvokeRepeating every 0.5 s while fire power is on, and also on each Jump
            // press.
            BrickBreakerGameManager.Instance.PlaySFX(BrickBreakerSFX.BulletFire);
        }

        private void OnMouseDrag()
        {
            Vector3 touchPos;
            if (Input.touchCount > 0)
            {
                touchPos = Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position);
                Debug.Log("OnMouseDrag touchCount > 0, touchPos = " + touchPos);
            }
            else
            {
                touchPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                Debug.Log("OnMouseDrag Input.mousePosition, touchPos = " + touchPos);
            }
            // Only X follows the pointer; Y stays put so the paddle keeps to its row.
            transform.position = new Vector2(touchPos.x, transform.position.y);
        }

        /// <summary>
        /// Called with the type of bonus the paddle picked up; each type is handled independently
        /// below.
        /// </summary>
        public void ApplyBonus(BonusScript.BonusType type)
        {
            if (type == BonusScript.BonusType.PowerUp)
            {
                // add one to the player lives. ( if paddle hit the power up)
                BrickBreakerGameManager.Instance.UpdateLives(1);
                // FX PlaySFX
                BrickBreakerGameManager.Instance.PlaySFX(BrickBreakerSFX.PowerUp);
            }

            if (type == BonusScript.BonusType.PowerDown)
            {
                // decrement on to the player lives. ( if paddle hit the power Down)
                BrickBreakerGameManager.Instance.UpdateLives(-1);
                // FX PlaySFX
                BrickBreakerGameManager.Instance.PlaySFX(BrickBreakerSFX.PowerDown);

            }

            if (type == BonusScript.BonusType.SpeedUpBall) 
            {
                BrickBreakerGameManager.Instance.PlaySFX(BrickBreakerSFX.BallSpeedUp);
                if (bs.inPlay == true && !ballSpeedUpApplied)
                {
                    // Ball speed changes only while the ball is in play, yet the counter and timer
                    // below still start.
                    bs.updateMoveOfBall(20);
                    ballSpeedUpApplied = true;
                }
                countSecondsForBallSpeedUp++;
                StartCoroutine(SpeedUpTheBall());
            }

            if (type == BonusScript.BonusType.SpeedDownBall)
            {
                    BrickBreakerGameManager.Instance.PlaySFX(BrickBreakerSFX.BallSpeedDown);
                    if (bs.inPlay == true && !ballSpeedDownApplied)
                    {
                        bs.updateMoveOfBall(-20);
                        ballSpeedDownApplied = true;
                    }

                    countSecondsForBallSpeedDown++;
                    StartCoroutine(SpeedDownTheBall()); 
            }
            
            
            // A fire pickup while the weapon is already active is ignored, so InvokeRepeating is
            // never doubled and the counter stays at 1.
            if (type == BonusScript.BonusType.FirePower && !weaponIsActive)
            {
                BrickBreakerGameManager.Instance.PlaySFX(BrickBreakerSFX.PowerUp);
                // weapon is active
                weaponIsActive = true;
                // change paddle image 
                GetComponent<SpriteRenderer>().sprite = paddleFire;

                //count seconds for firing system begin
                countSecondsForFireSystem++;
                
                //fire the bullets every half second until the timer ends.
                InvokeRepeating("MoveTheWeapon", 0.0f, 0.5f);

                //start timer 
                StartCoroutine(TimeLimitedFirePower());
            }
        }
        

    }
}
