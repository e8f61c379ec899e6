using DG.Tweening;
using UnityEngine;

namespace Assets.Scripts.Games.Batarya
{
    /// <summary>
    /// One egg of the game. A chain ball (throwable false) gets a random color when it starts and
    /// walks the waypoints: when it reaches its target waypoint it aims at the next one, and at the
    /// last one the game is lost. A fired ball (throwable true) flies until it strikes a chain
    /// ball, then joins the stream there and runs of its color are checked.
    /// </summary>
    public class Ball : MonoBehaviour
    {
        public enum BallType
        {
            EGG_GREEN,
            EGG_PURP,
            EGG_RED,
            EGG_YELLOW
        }

        public BallType type;
        public bool throwable;
        public int targetIndex;
        public float ballRadius;

        /// <summary>
        /// A chain ball this close to its waypoint counts as having reached it.
        /// </summary>
        private const float WAYPOINT_REACH_DISTANCE = 0.1f;
        private const float EXPLOSION_CHECK_DELAY = 0.3f;

        void Start()
        {
            if (!throwable)
            {
                type = (BallType)Random.Range(0, 4);
                ApplyColor();
            }
        }

        /// <summary>
        /// Gives the ball the turret's material and object name for its color, the names the
        /// turret looks for when it decides which colors are still in the scene.
        /// </summary>
        private void ApplyColor()
        {
            var turret = FindObjectOfType<Batarya>();
            switch (type)
            {
                case BallType.EGG_GREEN:
                    GetComponent<Renderer>().material = turret.Egg_GreenMaterial;
                    name = "greenBall";
                    break;
                case BallType.EGG_PURP:
                    GetComponent<Renderer>().material = turret.Egg_PurpMaterial;
                    name = "purpBall";
                    break;
                case BallType.EGG_RED:
                    GetComponent<Renderer>().material = turret.Egg_RedMaterial;
                    name = "redBall";
                    break;
                case BallType.EGG_YELLOW:
                    GetComponent<Renderer>().material = turret.Egg_YellowMaterial;
                    name = "yellowBall";
                    break;
            }
        }

        void Update()
        {
            if (throwable || BallStream.Instance.pauseMoving)
                return;

            var target = WayPoint.points[targetIndex];
            if (Vector3.Distance(transform.position, target.position) < WAYPOINT_REACH_DISTANCE)
            {
                if (targetIndex < WayPoint.points.Length - 1)
                {
                    targetIndex++;
                }
                else
                {
                    BataryaGameManager.Instance.OnBallReachedEnd();
                }
            }
        }

        private void OnCollisionEnter(Collision collision)
        {
            if (!throwable)
                return;

            var hitBall = collision.gameObject.GetComponent<Ball>();
            if (hitBall == null || hitBall.throwable)
                return;

            var stream = BallStream.Instance;
            var hitNode = stream.stream.Find(hitBall);
            if (hitNode == null)
                return;

            throwable = false;
            GetComponent<Rigidbody>().isKinematic = true;
            BataryaGameManager.Instance.PlaySFX(BataryaGameManager.BataryaSFX.BallHit);

            var insertedNode = stream.InsertBall(hitNode, gameObject);
            stream.StartCoroutine(stream.ExplodeBallsWithSameColor(insertedNode, EXPLOSION_CHECK_DELAY));
        }

        /// <summary>
        /// Called by the stream after it removed this ball from a run: reports the explosion to the
        /// game and removes the ball from the scene.
        /// </summary>
        public void ExplodeAndDestroy()
        {
            transform.DOKill();
            BataryaGameManager.Instance.OnBallExploded(this);
            Destroy(gameObject);
        }
    }
}
