/*
 * Turns a spawned pickup into one of three random power-ups and applies it when a collider enters
 * its trigger. Start picks the type and matching sprite and schedules self-destruction after 20
 * seconds. OnTriggerEnter2D removes the pickup and dispatches the effect to HumanRacket or
 * BallController.
 */
using UnityEngine;

namespace Assets.Scripts.Games.Pinpon
{
    public class BonusController : MonoBehaviour
    {
        private GameObject ball;

        private Sprite ExpandedBallSprite;

        private Sprite ExpandedRacketSprite;

        private Sprite fivetySprite;

        private GameObject game;

        private GameObject humanraket;

        private SpriteRenderer rend;

        private BonusType type;

        private void Start()
        {
            rend = GetComponent<SpriteRenderer>();
            fivetySprite = Resources.Load<Sprite>("fifety");
            ExpandedBallSprite = Resources.Load<Sprite>("expended_ball");
            ExpandedRacketSprite = Resources.Load<Sprite>("expended_racket");
            humanraket = GameObject.Find("HumanRacket");
            ball = GameObject.Find("ball");
            game = GameObject.Find("playSection");
            Destroy(gameObject, 20f);
            // The int overload of Random.Range excludes its upper bound, so this yields 1, 2 or 3,
            // one value per bonus type.
            switch (Random.Range(1, 4))
            {
                case 1:
                    type = BonusType.EXPANTED_RACKET;
                    rend.sprite = ExpandedRacketSprite;
                    return;
                case 2:
                    type = BonusType.EXPANTED_BALL;
                    rend.sprite = ExpandedBallSprite;
                    return;
                case 3:
                    type = BonusType.FIFETY_SECOND;
                    rend.sprite = fivetySprite;
                    return;
                default:
                    return;
            }
        }

        public void OnTriggerEnter2D(Collider2D other)
        {
            // Any collider entering the trigger counts, but only while
            // ballLastCollidedWithHumanRacket is true; otherwise the pickup stays.
            if (!BallController.ballLastCollidedWithHumanRacket)
            {
                return;
            }

            // Destroy takes effect after this frame, so the sound and the switch below still run.
            Destroy(gameObject);
            PinponGameManager.Instance.PlaySFX(PinponGameManager.PinponSFX.BonusActivated);
            switch (type)
            {
                case BonusType.EXPANTED_RACKET:
                    humanraket.GetComponent<HumanRacket>().scaleRacket();
                    return;
                case BonusType.EXPANTED_BALL:
                    ball.GetComponent<BallController>().ScaleBall();
                    return;
                case BonusType.FIFETY_SECOND:
                    humanraket.GetComponent<HumanRacket>().IncPuan(50);
                    return;
                default:
                    return;
            }
        }

        public enum BonusType
        {
            FIFETY_SECOND,
            EXPANTED_BALL,
            EXPANTED_RACKET
        }
    }
}
