/*
 * Drives the computer-controlled racket. MoveRacket follows the ball vertically while the ball is
 * in the right half (x > 0), and glides back to the racket's start point while the ball is in the
 * left half. ScoreYap adds a fixed 50 points and briefly shows a +50 label. Score, scoreText and
 * colliderScore come from the base Raket.
 */
using UnityEngine;

namespace Assets.Scripts.Games.Pinpon
{
    public class AIRacket : Raket
    {
        private Vector3 StartPosition;

        public float defaultSpeed;

        [HideInInspector] public float moveSpeed;

        public GameObject ball;
        public GameObject wall;

        private void Start()
        {
            StartPosition = transform.position;
            Debug.Log("airacket pos: " + StartPosition);
            SpeedReset();
        }

        public void SpeedReset()
        {
            moveSpeed = defaultSpeed;
        }

        public override void MoveRacket()
        {
            // Zeroing velocity first makes the racket stop whenever no branch below sets a new
            // one, for example when the ball is on the right and within 0.9 units vertically.
            GetComponent<Rigidbody2D>().velocity = Vector2.zero;
            if (Mathf.Abs(ball.transform.position.y - transform.position.y) > 0.9 && ball.transform.position.x > 0f)
            {
                if (ball.transform.position.y > transform.position.y)
                {
                    GetComponent<Rigidbody2D>().velocity = new Vector2(0f, 1f) * moveSpeed;
                }
                else
                {
                    GetComponent<Rigidbody2D>()
                        .MovePosition(transform.position + new Vector3(0f, -1f, 0f) * Time.fixedDeltaTime * moveSpeed);
                }
            }
            else if (ball.transform.position.x < 0f)
            {
                transform.position = Vector3.MoveTowards(transform.position, StartPosition, Time.deltaTime * moveSpeed);
            }
        }


        public override void ScoreYap()
        {
            Score += 50;
            scoreText.text = Score.ToString();
            colliderScore.text = "+50".ToString();
            colliderScore.gameObject.SetActive(true);
            Invoke("Cancel", 2f);
        }

        private void Cancel()
        {
            colliderScore.gameObject.SetActive(false);
        }
    }
}
