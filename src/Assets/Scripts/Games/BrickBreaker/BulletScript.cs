using Assets.Scripts.Common.Extensions;

namespace Assets.Scripts.Games.BrickBreaker
{
    using UnityEngine;

    /// <summary>
    /// The script for controlling the bullet when the fire power-up is activated.
    /// <para> This script mainly destroy bricks, it also destroys the bullet once it's collided with something </para>
    /// </summary>
    public class BulletScript : MonoBehaviour
    {
        //speed of the bullet
        public float speed;
        //explosion animations
        public Transform explosion1;
        /// <summary>
        /// Explosion prefabs match the brick tags: explosion1 for brick1hit, explosion2 for
        /// brick2hit, explosion3 for brick3hit.
        /// </summary>
        public Transform explosion2;
        public Transform explosion3;
        //power ups and power downs
        public Transform powerup;
        /// <summary>
        /// Bonus prefabs dropped when a brick breaks; the drop bands for each are set in
        /// OnTriggerEnter2D.
        /// </summary>
        public Transform powerdown;
        public Transform firepower;
        public Transform speedUpBall;
        public Transform speedDownBall;
        //position of the bullet
        public Vector2 bulletPos;
        /// <summary>
        /// Never assigned or read in this script; sounds go through
        /// BrickBreakerGameManager.PlaySFX.
        /// </summary>
        private AudioSource audioBullet;

        /// <summary>
        /// Called when the script state is set to active or enable
        /// </summary>
        private void Start() { }

        /// <summary>
        /// Called every frame or rate of Update()
        /// </summary>
        private void Update()
        {
            //applying translation to the bullet 
            transform.Translate(new Vector2(0, 1) * speed * Time.deltaTime);
        }

        /// <summary>
        /// method triggers the bullet colliding with bricks, destory bricks, and increment score. 
        /// </summary>
        /// <param name="other">Collider2D of the object that was hit</param>
        private void OnTriggerEnter2D(Collider2D other)
        {
            //hit brick colliding with tag brick 1 hit xx
            if (other.transform.CompareTag("brick1hit") || other.transform.CompareTag("brick2hit") || other.transform.CompareTag("brick3hit"))
            {
                //accessing the brick script to access the points.
                BrickScript brickScript = other.gameObject.GetComponent<BrickScript>();

                // this is if the brick has more than 1 hit point.
                if (brickScript.hitsToBreak > 1)
                {
                    //call the break brick method 
                    brickScript.BreakBrick();
                    // A brick that still has hits left only takes damage here; it is neither
                    // destroyed nor scored.
                    BrickBreakerGameManager.Instance.PlaySFX(BrickBreakerSFX.BrickHit);
                }
                    
                else
                {
                    // this is for the 1 hit point bricks to spawn randomly power ups and power downs. 
                    int randomNumber = Random.Range(1, 151);
                    // power up
                    if (randomNumber <= 15)
                        Instantiate(powerup as Transform, other.transform.position, other.transform.rotation);
                    // power down
                    if (randomNumber > 15 && randomNumber <= 30)
                        Instantiate(powerdown as Transform, other.transform.position, other.transform.rotation);
                    // activate fire power.
                    if (randomNumber > 30 && randomNumber <= 40)
                        Instantiate(firepower as Transform, other.transform.position, other.transform.rotation);
                    
                    // The integer Random.Range excludes its upper bound, so the roll is 1..150:
                    // power-up 15/150 (10%), power-down 15/150, fire power 10/150, speed-up 5/150,
                    // speed-down 5/150, and no drop for 51..150 (two thirds).
                    if (randomNumber > 40 && randomNumber <= 45)
                        Instantiate(speedUpBall as Transform, other.transform.position, other.transform.rotation);

                    // The bands do not overlap, so at most one bonus drops for each broken brick.
                    if (randomNumber > 45 && randomNumber <= 50)
                        Instantiate(speedDownBall as Transform, other.transform.position, other.transform.rotation);
                    

                    //1 hit brick animation deletion instantiate the animation inside bricks and then destory after 2.5 seconds.
                    if (other.transform.CompareTag("brick1hit"))
                        Destroy(Instantiate(explosion1 as Transform, other.transform.position, other.transform.rotation).gameObject, 2.5f);
                    //2 hit brick
                    if (other.transform.CompareTag("brick2hit"))
                        Destroy(Instantiate(explosion2 as Transform, other.transform.position, other.transform.rotation).gameObject, 2.5f);
                    //3 hit brick
                    if (other.transform.CompareTag("brick3hit"))
                        Destroy(Instantiate(explosion3 as Transform, other.transform.position, other.transform.rotation).gameObject, 2.5f);
                    
                    // delete the brick
                    Destroy(other.gameObject);
                    // manager call update score and add the point from brick.
                    BrickBreakerGameManager.Instance.UpdateScore(brickScript.points * 100);
                    // manage the destroy method.
                    BrickBreakerGameManager.Instance.DestroyBrick(brickScript);
                    // FX for the brick explosion.
                    BrickBreakerGameManager.Instance.PlaySFX(BrickBreakerSFX.BrickExplosion);
                }
                //delete the bullet once it hits a brick
                Destroy(gameObject);
            }

            //if the bullet hits the top wall or the impenetrable wall, the bullet will be destroy.
            if (other.transform.CompareTag("topWall") || other.transform.CompareTag("bricknohit"))
                Destroy(gameObject);
        }
    }
}
