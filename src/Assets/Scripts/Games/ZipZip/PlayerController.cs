/*
 * Drives the bouncing player: steering follows the mouse, and each landing triggers a timed hop.
 * Update aims the player at the mouse once GameStarted has run, one second after Start, and
 * FixedUpdate turns that aim into horizontal velocity. A bounce starts only when both the child
 * trigger flag and the ground collision flag are set and vertical speed is near zero. The body is
 * then frozen and the suspense animation plays, and Bounce fires 0.7 seconds later to launch and
 * unfreeze it.
 */
using UnityEngine;
using DG;
using DG.Tweening;


namespace Assets.Scripts.Games.ZipZip
{
    public class PlayerController : MonoBehaviour
    {

        /// <summary>
        /// Set by a collision with a ZipZipGround-tagged object and cleared by Bounce.
        /// </summary>
        public bool onGround;

        /// <summary>
        /// Maintained by TriggerController on the ground-sensing child object.
        /// </summary>
        public bool onGroundTriggerControl;

        private Rigidbody2D rb;

        private Animator an;

        private CapsuleCollider2D capsuleCollider2d;

        private Vector2 direction;

        private Vector2 newDirection;

        private float directionValueX;

        public GameObject onGroundTrigger;

        public float onGroundSpeed;

        public float onAirSpeed;

        private Vector2 mouseScreenPosition;

        /// <summary>
        /// True from the start of a bounce until Bounce runs; FixedUpdate leaves velocity alone
        /// meanwhile.
        /// </summary>
        private bool bouncing;

        private bool isGameStarted;
        void Start()
        {
            Invoke("GameStarted", 1);
            directionValueX = 0;
            rb = GetComponent<Rigidbody2D>();
            an = GetComponent<Animator>();
            capsuleCollider2d = GetComponent<CapsuleCollider2D>();
            
        }
        private void FixedUpdate()
        {
            // Ana Direction'ın Fizik ile oynanan kısmı.
            if(!bouncing)
            {
                rb.velocity = new Vector2(newDirection.x * onAirSpeed, rb.velocity.y);
            }
        }
        void Update()
        {
            // No new bounces or steering happen once the manager is missing or the game is over.
            if (!ZipZipGameManager.Instance || ZipZipGameManager.Instance.gameOver) return;

            // Ground trigger'a değince zıplamayı sağlayan kısım.
            if (!bouncing && onGroundTriggerControl == true && onGround == true && rb.velocity.y < 1 && rb.velocity.y > -1)
            {
                // The open range -1 to 1 on vertical speed keeps a bounce from starting while the
                // player is still moving up or down quickly.
                rb.constraints = RigidbodyConstraints2D.FreezeAll;
                bouncing = true;
                Invoke("Bounce", 0.7f);
                Invoke("SuspensAnimation", 0f);
                Invoke("SuspensAnimationFalse", 0.6f);
            }

            if(isGameStarted)
            {
                // Fare pozisyonu ile character'in hareket etmesini ayarlayan kısım.
                mouseScreenPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                direction = (mouseScreenPosition - (Vector2)transform.position).normalized;

                // Example: with the mouse straight to the right, direction is (1, 0) and becomes
                // (0.6, 0.5), so the player never tilts flat or points down.
                directionValueX = Mathf.Clamp(direction.x, -0.6f, 0.6f); // X eksenine -0.6f'yi minimum, 0.6f'yi maximum olarak uygula.
                float directionValueY = Mathf.Clamp(direction.y, 0.5f, 1f); // Y eksenine 0.5f minimum, 1f maximum olarak uygula.

                newDirection = new Vector2(directionValueX, directionValueY);
                transform.up = newDirection;
            }
        }
        void GameStarted() { isGameStarted = true; Debug.Log("başladı"); }
        private void Bounce()
        {
            // Plays the bounce sound, then picks the jump height from the clamped aim:
            // directionValueX 0.5 gives 3.1, 0.3 gives 3, 0.15 gives 2.9 and 0.05 gives 2.8.
            // Horizontal speed uses the unclamped direction.x.
            if (bouncing) { ZipZipGameManager.Instance.PlaySFX(ZipZipGameManager.ZipZipSFX.Bouncing); }
            // İnce ayar yaptığım kısım.
            if ((directionValueX <= 0.6f || directionValueX >= -0.6f)
                && (directionValueX > 0.4f || directionValueX < -0.4f))
            {
                rb.velocity = new Vector2(direction.x * onGroundSpeed, 3.1f);
            }
            else if ((directionValueX <= 0.4f || directionValueX >= -0.4f)
                && (directionValueX > 0.2f || directionValueX < -0.2f))
            {
                rb.velocity = new Vector2(direction.x * onGroundSpeed, 3f);
            }
            else if ((directionValueX <= 0.2f || directionValueX >= -0.2f)
                && (directionValueX > 0.1f || directionValueX < -0.1f))
            {
                rb.velocity = new Vector2(direction.x * onGroundSpeed, 2.9f);
            }
            else
            {
                rb.velocity = new Vector2(direction.x * onGroundSpeed, 2.8f);
            }

            onGround = false;
            rb.constraints = RigidbodyConstraints2D.None;
            bouncing = false;
        }
        private void SuspensAnimation()
        {
            an.SetTrigger("Sus");
        }
        private void SuspensAnimationFalse()
        {
            an.ResetTrigger("Sus");
        }
        private void OnCollisionEnter2D(Collision2D collision)
        {
            if(collision.gameObject.CompareTag("ZipZipGround"))
            {
                onGround = true;
            }
        }
    }
}
