/*
 * Controls the main ball. Enabling it launches it to the right at BallSpeed and moves the AIRacket
 * to a fixed spot. Each collision is routed by its TagManager tag: SAG_DUVAR and SOL_DUVAR call
 * EndGame, UST_DUVAR and ALT_DUVAR play the wall sound and particle effect, and racket tags bounce
 * the ball and call that racket's ScoreYap. Racket hits also set the static
 * ballLastCollidedWithHumanRacket flag, which BonusController reads. ScaleBall and CancelScaleBall
 * form a timed size power-up.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Games.Pinpon
{
    public class BallController : MonoBehaviour
    {
        private readonly int defaultBallSpeed = 10;

        public TextMeshProUGUI Info;

        public Image image;

        public GameObject game;

        public GameObject ParticulEffect;

        public Raket solRaket;

        public Raket sagRaket;

        public Vector2 ballDirection = Vector2.right;

        [HideInInspector] public int BallSpeed;

        /// <summary>
        /// Static, so it is shared by every instance and keeps its value until the next racket hit
        /// sets it; it starts false.
        /// </summary>
        public static bool ballLastCollidedWithHumanRacket;

        private Rigidbody2D rb;

        private void Awake()
        {
            BallSpeed = defaultBallSpeed;
        }

        private void OnEnable()
        {
            // OnEnable runs on every re-enable, so each enable relaunches the ball; it also caches
            // rb, which DonusYonHesapla needs.
            BallHareket();
            FindObjectOfType<AIRacket>().transform.position = new Vector3(13.5f, -0.2f, 0);
            Debug.Log("sdsadads: " + FindObjectOfType<AIRacket>().transform.position);
        }

        private void BallHareket()
        {
            rb = GetComponent<Rigidbody2D>();
            rb.velocity = Vector2.right * BallSpeed;
        }

        private void Update()
        {
        }

        public void SpeedReset()
        {
            BallSpeed = defaultBallSpeed;
        }

        private void OnCollisionEnter2D(Collision2D collision)
        {
            var tagged = collision.gameObject.GetComponent<TagManager>();
            if (tagged == null)
            {
                return;
            }

            var tag = tagged.myTag;
            if (tag.Equals(Tag.SAG_DUVAR))
            {
                // Neither end-game tag matches any check below, so after EndGame the method falls
                // through and returns with no further effect.
                game.GetComponent<PinponGameManager>().EndGame(true);
            }
            else if (tag == Tag.SOL_DUVAR)
            {
                game.GetComponent<PinponGameManager>().EndGame(false);
            }

            if (tag.Equals(Tag.UST_DUVAR))
            {
                PinponGameManager.Instance.PlaySFX(PinponGameManager.PinponSFX.WallHit);
                Destroy(Instantiate(ParticulEffect, transform.position, Quaternion.identity), 2f);
                return;
            }

            if (tag == Tag.ALT_DUVAR)
            {
                PinponGameManager.Instance.PlaySFX(PinponGameManager.PinponSFX.WallHit);
                Destroy(Instantiate(ParticulEffect, transform.position, Quaternion.identity), 2f);
                return;
            }

            if (tag == Tag.SOL_RAKET)
            {
                PinponGameManager.Instance.PlaySFX(PinponGameManager.PinponSFX.HumanRacketHit);
                DonusYonHesapla(collision, 1);
                ballLastCollidedWithHumanRacket = true;
                solRaket.ScoreYap();
                ballDirection = Vector2.right;
                return;
            }

            if (tag != Tag.SAG_RAKET)
            {
                return;
            }

            PinponGameManager.Instance.PlaySFX(PinponGameManager.PinponSFX.AIRacketHit);
            DonusYonHesapla(collision, -1);
            ballLastCollidedWithHumanRacket = false;
            sagRaket.ScoreYap();
            ballDirection = Vector2.left;
        }

        public void DonusYonHesapla(Collision2D collision, int x)
        {
            float num = transform.position.y - collision.transform.position.y;
            float y = collision.collider.bounds.size.y;
            float y2 = num / y;
            // The vertical part is the hit offset from the racket centre over its collider height:
            // 0.3 / 1.5 = 0.2 gives (±1, 0.2) * 10. The vector is not normalised, so edge hits are
            // faster.
            rb.velocity = new Vector2(x, y2) * BallSpeed;
        }

        public void ScaleBall()
        {
            transform.localScale *= 2;
            // Calls compound: two calls before the first timeout scale the ball by 4, and the two
            // cancels restore it, but the first cancel already hides Info.
            Invoke("CancelScaleBall", 5f);
            Info.text = "TOP BÜYÜDÜ";
            Info.gameObject.SetActive(true);
        }

        public void CancelScaleBall()
        {
            transform.localScale /= 2;
            Info.gameObject.SetActive(false);
        }
    }
}
