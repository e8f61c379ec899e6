/*
 * Moves the player on a grid of 0.6-unit steps toward a detached movePoint target. Each frame the
 * body glides toward movePoint at moveSpeed. Only within 0.03 units of it may a new step be taken,
 * and only if a 0.2-radius circle at the next cell hits nothing on the stopPlayer layers. Steps
 * come from touch flags set by the pointer methods or from the arrow keys. Touching a Cheese
 * scores it and eats it, and colliding with an "enemy" ends the game as a loss.
 */
using Assets.Scripts.Mdl.Media.Sound;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Games.KediFare
{
    public class PlayerController : MonoBehaviour
    {
        public float moveSpeed = 5f;

        Rigidbody2D rb;
        Animator an;
        public Transform movePoint;

        public bool isLeft, isRight, isUp, isDown;


        public LayerMask stopPlayer;

        public enum KediFareSFXTypes
        {
            Cheese = 0
        }

        private Dictionary<KediFareSFXTypes, AudioClip> audioMap;
        private GmEffectPlayer soundSFX;



        void Awake()
        {
            // Detaching movePoint keeps the target fixed in the world; as a child it would move
            // with the player, which could then never reach it.
            movePoint.parent = null;
            rb = GetComponent<Rigidbody2D>();
            an = GetComponent<Animator>();
            audioMap = new Dictionary<KediFareSFXTypes, AudioClip>();
            // audioMap must exist before InitSFXPlayers adds the cheese clip to it.
            InitSFXPlayers();
        }

        public void InitSFXPlayers()
        {
            soundSFX = GmEffectPlayer.CreateInstance(transform);
            audioMap.Add(KediFareSFXTypes.Cheese, soundSFX.GetClip("KediFare_Cheese"));
        }

        public void PlaySFXSound(KediFareSFXTypes sfxType)
        {
            // Types with no clip in the map are skipped.
            if (audioMap.ContainsKey(sfxType))
            {
                soundSFX.Play(audioMap[sfxType], 1f, false);
            }
        }

        void Update()
        {
            // Movement halts before a manager exists and once the level has ended.
            if (!KediFareGameManager.Instance || KediFareGameManager.Instance.gameOver)
            {
                return;
            }

            transform.position = Vector3.MoveTowards(transform.position, movePoint.position, moveSpeed * Time.deltaTime);


            // Touch directions are checked in the order up, down, right, left. After one of them
            // steps, movePoint is 0.6 away, so the later distance checks in the same frame fail
            // and only the first held direction moves.
            if (isUp == true)
            {
                if (Vector3.Distance(transform.position, movePoint.position) <= .03f)
                {
                    // For example, with the target at (0, 0), up tests a circle at (0, 0.6), and a
                    // wall there leaves movePoint where it is.
                    if (!Physics2D.OverlapCircle(movePoint.position + new Vector3(0f, 0.6f, 0f), .2f, stopPlayer))
                    {
                        movePoint.position += new Vector3(0f, 0.6f, 0f);

                        // Rotation faces the heading: 0 for right, 90 for up, 180 for left, 270
                        // for down.
                        transform.rotation = Quaternion.Euler(0, 0, 90);

                    }
                }
                // Walking is flagged even when the step is blocked, but while the player sits on
                // its target the else branch below resets it to false in the same frame.
                an.SetBool("mouseWalk", true);
            }

            if (isDown == true)
            {
                if (Vector3.Distance(transform.position, movePoint.position) <= .03f)
                {
                    if (!Physics2D.OverlapCircle(movePoint.position + new Vector3(0f, -0.6f, 0f), .2f, stopPlayer))
                    {
                        movePoint.position -= new Vector3(0f, 0.6f, 0f);
                        transform.rotation = Quaternion.Euler(0, 0, 270);
                    }
                }
                an.SetBool("mouseWalk", true);
            }

            if (isRight == true)
            {
                if (Vector3.Distance(transform.position, movePoint.position) <= .03f)
                {
                    if (!Physics2D.OverlapCircle(movePoint.position + new Vector3(.6f, 0f, 0f), .2f, stopPlayer))
                    {
                        Debug.Log(Mathf.Abs(Input.GetAxisRaw("Horizontal")));
                        movePoint.position += new Vector3(0.6f, 0f, 0f);

                        transform.rotation = Quaternion.Euler(0, 0, 0);

                    }
                }
                an.SetBool("mouseWalk", true);
            }

            if (isLeft == true)
            {
                if (Vector3.Distance(transform.position, movePoint.position) <= .03f)
                {
                    if (!Physics2D.OverlapCircle(movePoint.position + new Vector3(-0.6f, 0f, 0f), .2f, stopPlayer))
                    {
                        movePoint.position -= new Vector3(0.6f, 0f, 0f);
                        transform.rotation = Quaternion.Euler(0, 0, 180);
                    }
                }
                an.SetBool("mouseWalk", true);
            }

            // Keyboard input is read only at the target and uses else-if, so it takes one arrow
            // per step with priority right, left, up, down. It is skipped after a touch step in
            // the same frame, because the target has just moved.
            if (Vector3.Distance(transform.position, movePoint.position) <= .03f)
            {

                if (Input.GetKey(KeyCode.RightArrow))
                {
                    if (!Physics2D.OverlapCircle(movePoint.position + new Vector3(.6f, 0f, 0f), .2f, stopPlayer))
                    {
                        movePoint.position += new Vector3(0.6f, 0f, 0f);

                        transform.rotation = Quaternion.Euler(0, 0, 0);

                    }
                    an.SetBool("mouseWalk", true);
                }

                else if (Input.GetKey(KeyCode.LeftArrow))
                {
                    if (!Physics2D.OverlapCircle(movePoint.position + new Vector3(-0.6f, 0f, 0f), .2f, stopPlayer))
                    {
                        movePoint.position -= new Vector3(0.6f, 0f, 0f);
                        transform.rotation = Quaternion.Euler(0, 0, 180);
                    }
                    an.SetBool("mouseWalk", true);
                }
                else if (Input.GetKey(KeyCode.UpArrow))
                {
                    if (!Physics2D.OverlapCircle(movePoint.position + new Vector3(0f, 0.6f, 0f), .2f, stopPlayer))
                    {
                        movePoint.position += new Vector3(0f, 0.6f, 0f);

                        transform.rotation = Quaternion.Euler(0, 0, 90);

                    }
                    an.SetBool("mouseWalk", true);
                }

                else if (Input.GetKey(KeyCode.DownArrow))
                {
                    if (!Physics2D.OverlapCircle(movePoint.position + new Vector3(0f, -0.6f, 0f), .2f, stopPlayer))
                    {
                        movePoint.position -= new Vector3(0f, 0.6f, 0f);
                        transform.rotation = Quaternion.Euler(0, 0, 270);
                    }
                    an.SetBool("mouseWalk", true);
                }
                else
                {
                    // While the player glides between cells this block does not run, so the walk
                    // animation keeps its last value.
                    an.SetBool("mouseWalk", false);
                }
            }
        }


        void OnTriggerEnter2D(Collider2D collision)
        {
            if (collision.gameObject.GetComponent<Cheese>())
            {
                Cheese cheese = collision.gameObject.GetComponent<Cheese>();
                // Points are added before EatCheese, which may end the game, so the winning score
                // includes this cheese.
                KediFareGameManager.Instance.UpdateScore(cheese.GetPoint());
                KediFareGameManager.Instance.EatCheese(cheese);
                PlaySFXSound(KediFareSFXTypes.Cheese);
            }
        }

        void OnCollisionEnter2D(Collision2D collision)
        {
            if (collision.gameObject.CompareTag("enemy"))
            {
                // GameOver sets gameOver, so Update stops moving the player from the next frame.
                KediFareGameManager.Instance.GameOver(false);
                rb.bodyType = RigidbodyType2D.Static;
            }

        }

        /// <summary>
        /// Each direction flag stays set from button down to button up, and Update reads it on
        /// every frame.
        /// </summary>
        public void UpPointerDown()
        {
            isUp = true;
        }

        public void UpPointerUp()
        {
            isUp = false;
        }

        public void DownPointerDown()
        {
            isDown = true;
        }

        public void DownPointerUp()
        {
            isDown = false;
        }

        public void RightPointerDown()
        {
            isRight = true;
        }

        public void RightPointerUp()
        {
            isRight = false;
        }

        public void LeftPointerDown()
        {
            isLeft = true;
        }

        public void LeftPointerUp()
        {
            isLeft = false;
        }
    }
}
