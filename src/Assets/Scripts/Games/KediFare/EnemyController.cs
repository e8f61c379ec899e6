/*
 * Moves an enemy back and forth along one line, starting at (speedX, speedY). The wall flags
 * rightTrigger and leftTrigger reverse or restore that velocity and mirror the sprite. After 0.2
 * s, rightTrigger switches the left object on and the right one off, and leftTrigger does the
 * reverse.
 */
using UnityEngine;

namespace Assets.Scripts.Games.KediFare
{
    public class EnemyController : MonoBehaviour
    {
        public GameObject left;
        public GameObject right;

        Rigidbody2D rb;

        public float speedX;
        public float speedY;

        public bool rightTrigger;
        public bool leftTrigger;

        void Start()
        {
            rb = GetComponent<Rigidbody2D>();
            leftFl();
            rb.velocity = new Vector2(speedX, speedY);
        }
        void Update()
        {
            if (rightTrigger == true)
            {
                transform.localScale = new Vector3(-1.25f, 1.25f, 1.25f);

                rb.velocity = new Vector2(-speedX, -speedY);

                Invoke("rightFl", 0.2f);
                Invoke("leftTr", 0.2f);

            }

            // This is not an else branch, so if both flags are set in the same frame this later
            // block wins.
            if (leftTrigger == true)
            {
                transform.localScale = new Vector3(1.25f, 1.25f, 1.25f);
                rb.velocity = new Vector2(speedX, speedY);

                Invoke("rightTr", 0.2f);
                Invoke("leftFl", 0.2f);

            }
        }

        void rightTr()
        {
            right.active = true;
        }

        void rightFl()
        {
            right.active = false;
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
