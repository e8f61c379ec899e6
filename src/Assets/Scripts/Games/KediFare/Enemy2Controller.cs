/*
 * Drives an enemy clockwise around walls using four flags that other components set when they
 * touch a "wall". Each flag picks a heading and rotation: up sends the enemy right, right sends it
 * down, down sends it left, and left sends it up. After 0.2 s the sensor object for the new
 * heading is switched on and the other three are switched off. Touching an object named "mouse1"
 * freezes the body in place.
 */
using UnityEngine;

namespace Assets.Scripts.Games.KediFare
{
    public class Enemy2Controller : MonoBehaviour
    {
        public GameObject up;
        public GameObject right;
        public GameObject down;
        public GameObject left;


        Rigidbody2D rb;

        public float speedX;
        public float speedY;

        public float startSpeedX;
        public float startSpeedY;

        public bool UpTrigger;
        public bool RightTrigger;
        public bool DownTrigger;
        public bool LeftTrigger;

        /// <summary>
        /// The starting velocity holds until one of the flags turns true.
        /// </summary>
        void Start()
        {
            rb = GetComponent<Rigidbody2D>();
            rb.velocity = new Vector2(startSpeedX, startSpeedY);
        }
        void Update()
        {
            // Checks run in the order up, right, down, left, and each of the first three returns,
            // so when several flags are set the earliest one wins.
            if (UpTrigger == true)
            {

                transform.rotation = Quaternion.Euler(0, 0, 0);

                rb.velocity = new Vector2(speedX, 0f);

                // A new set of Invoke calls is queued on every frame that the flag stays true, so
                // these delayed toggles repeat until the flag clears.
                Invoke("UpFl", 0.2f);
                Invoke("rightTr", 0.2f);
                Invoke("DownFl", 0.2f);
                Invoke("leftFl", 0.2f);
                return;

            }

            if (RightTrigger == true)
            {
                transform.rotation = Quaternion.Euler(0, 0, -90);
                rb.velocity = new Vector2(0f, -speedY);

                Invoke("UpFl", 0.2f);
                Invoke("rightFl", 0.2f);
                Invoke("DownTr", 0.2f);
                Invoke("leftFl", 0.2f);
                return;

            }

            if (DownTrigger == true)
            {
                transform.rotation = Quaternion.Euler(0, 0, -180);

                rb.velocity = new Vector2(-speedX, 0f);



                Invoke("UpFl", 0.2f);
                Invoke("rightFl", 0.2f);
                Invoke("DownFl", 0.2f);
                Invoke("leftTr", 0.2f);
                return;

            }

            if (LeftTrigger == true)
            {
                transform.rotation = Quaternion.Euler(0, 0, 90);

                rb.velocity = new Vector2(0f, speedY);


                Invoke("UpTr", 0.2f);
                Invoke("rightFl", 0.2f);
                Invoke("DownFl", 0.2f);
                Invoke("leftFl", 0.2f);



            }

        }

        void OnCollisionEnter2D(Collision2D collision)
        {

            if (collision.gameObject.name == "mouse1")
            {
                rb.constraints = RigidbodyConstraints2D.FreezeAll;
            }

        }


        void UpTr()
        {
            up.active = true;
        }

        void UpFl()
        {
            up.active = false;
        }
        void rightTr()
        {
            right.active = true;
        }

        void rightFl()
        {
            right.active = false;
        }
        void DownTr()
        {
            down.active = true;
        }

        void DownFl()
        {
            down.active = false;
        }
        void leftTr()
        {
            left.active = true;
        }

        void leftFl()
        {
            left.active = false;
        }


    }
}
