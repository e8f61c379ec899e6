/*
 * Runs a short-lived extra ball. It starts moving diagonally at BallSpeed, destroys itself after
 * 15 seconds and ignores collisions with the object named "ball". When it hits a SOL_RAKET or
 * SAG_RAKET tag, it rebounds away from that racket and calls ScoreYap on the matching HumanRacket
 * or AIRacket.
 */
using UnityEngine;

namespace Assets.Scripts.Games.Pinpon
{
    public class Ball2 : MonoBehaviour
    {
        private GameObject Ball;

        private GameObject sagRaket;

        private GameObject solRaket;

        private Rigidbody2D rb;

        private void Start()
        {
            Ball = GameObject.Find("Ball");
            solRaket = GameObject.Find("SolRaket");
            sagRaket = GameObject.Find("SagRaket");
            rb = GetComponent<Rigidbody2D>();
            BallHareket();
            Destroy(gameObject, 15f);
            // GameObject.Find is case-sensitive, so "ball" here finds a different object from the
            // "Ball" looked up above.
            Physics2D.IgnoreCollision(GameObject.Find("ball").GetComponent<Collider2D>(), GetComponent<Collider2D>());
        }

        private void BallHareket()
        {
            rb.velocity = new Vector2(1f, -1f) * BallSpeed;
        }

        private void OnCollisionEnter2D(Collision2D collision)
        {
            var tagged = collision.gameObject.GetComponent<TagManager>();
            if (tagged == null)
            {
                return;
            }

            Tag tag = tagged.myTag;
            if (tag == Tag.SOL_RAKET)
            {
                DonusYonHesapla(collision, 1);
                solRaket.GetComponent<HumanRacket>().ScoreYap();
                return;
            }

            if (tag != Tag.SAG_RAKET)
            {
                return;
            }

            DonusYonHesapla(collision, -1);
            sagRaket.GetComponent<AIRacket>().ScoreYap();
        }

        /// <summary>
        /// The vertical part is the hit offset from the racket centre divided by the racket's
        /// collider height: a hit 0.5 above the centre of a 2-unit racket gives (x, 0.25) * 6. The
        /// vector is not normalised, so off-centre hits also come back faster.
        /// </summary>
        public void DonusYonHesapla(Collision2D collision, int x)
        {
            float num = transform.position.y - collision.transform.position.y;
            float y = collision.collider.bounds.size.y;
            float y2 = num / y;
            rb.velocity = new Vector2(x, y2) * BallSpeed;
        }

        public int BallSpeed = 6;
    }
}
