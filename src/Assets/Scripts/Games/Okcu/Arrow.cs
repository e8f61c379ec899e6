/*
 * Lets the player pull an arrow along its own axis on a parent bow, fires it on release, and
 * scores what it hits. While the arrow is unshot, each frame redraws the two bow-string lines to
 * its nock and records the nock-to-rest vector, and Shoot uses that vector's length to scale
 * launch speed. Once fired, the arrow turns to face its velocity until it sticks. A balloon hit
 * pops the balloon for 50 points. A tagged target hit freezes the arrow, scores it, destroys the
 * arrow after 1.7 s and invokes the game manager's ReloadArrow at the same delay.
 */
using TMPro;
using UnityEngine;

namespace Assets.Scripts.Games.Okcu
{
    public class Arrow : MonoBehaviour
    {
        private Rigidbody2D rb;
        public float arrowSpeed;
        public GameObject arrow;
        public LineRenderer topBowString;
        public LineRenderer bottomBowString;
        public Transform arrowStartPosition;
        public Transform bowZeroTensionPos;
        private Transform maxPosArrow;
        private Transform minPosArrow;
        public bool isShooted = false;
        public bool isMouseUpped = false;
        private bool isSticked;
        private Vector3 bowTensionVector;
        private Bow parentBow;
        private Vector3 touchPos;
        public ParticleSystem blastEffect;
        public GameObject floatingPointPrefab;
        TrailRenderer trailRenderer;

        void Awake()
        {
            rb = GetComponent<Rigidbody2D>();
            // Awake needs a parent with a Bow component and the named child transforms; a missing
            // one leaves a null that fails when first used.
            parentBow = transform.parent.gameObject.GetComponent<Bow>();
            bowZeroTensionPos = parentBow.transform.Find("BowZeroTensionPos");
            topBowString = parentBow.transform.Find("BowStringTop").GetComponentInChildren<LineRenderer>(true);
            bottomBowString = parentBow.transform.Find("BowStringBottom").GetComponentInChildren<LineRenderer>(true);

            arrowStartPosition = transform.Find("ArrowStart").transform;

            // Scene-wide lookups; these two markers bound how far the arrow can be dragged.
            maxPosArrow = GameObject.Find("MaxPosArrow").transform;
            minPosArrow = GameObject.Find("MinPosArrow").transform;

            // Integer Random.Range excludes its maximum, so suffixes run 0–999 and can repeat
            // between arrows.
            name = "Arrow" + Random.Range(0, 1000);
            trailRenderer = GetComponent<TrailRenderer>();
        }

        void Start()
        {
        }

        void OnMouseDown()
        {
            Debug.Log("OnMouseDown");
            OnMouseDrag();
        }

        void OnMouseDrag()
        {
            Debug.Log("OnMouseDrag");
            // Dragging is ignored once the arrow has been fired or the game has ended.
            if (OkcuGameManager.Instance.gameOver || isShooted)
            {
                return;
            }

            Vector3 p0 = maxPosArrow.position;
            Vector3 p1 = minPosArrow.position;

            touchPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);

            // The pointer is projected onto the line through the arrow along its forward axis, so
            // the arrow can only slide back and forth, not sideways.
            Vector2 contactPoint = FindNearestPointOnLine(transform.position, transform.right, new Vector2(touchPos.x, touchPos.y));

            // Each axis is clamped separately between the two markers' coordinates, so the result
            // stays inside the box they span.
            contactPoint.x = Mathf.Clamp(contactPoint.x, p0.x, p1.x);
            contactPoint.y = Mathf.Clamp(contactPoint.y, p0.y, p1.y);

            transform.position = new Vector3(contactPoint.x, contactPoint.y);
            Debug.Log(transform.localPosition);
        }

        /// <summary>
        /// Projects point onto the infinite line; e.g. origin (0,0), direction (2,0) normalises to
        /// (1,0), point (3,4) gives dot 3 and result (3,0).
        /// </summary>
        public Vector2 FindNearestPointOnLine(Vector2 origin, Vector2 direction, Vector2 point)
        {
            direction.Normalize();

            float dot = Vector2.Dot(point - origin, direction);
            return origin + direction * dot;
        }

        void OnMouseUp()
        {
            // Fires only once per release; isMouseUpped is cleared later through canShoot.
            if (isMouseUpped == false && isShooted == false)
            {
                Shoot(arrowSpeed);
                isMouseUpped = true;
            }
        }

        private void OnBowTension()
        {
            bottomBowString.enabled = true;
            topBowString.enabled = true;

            // Index 0 of each string sits on its own anchor and index 1 on the nock, so the
            // strings follow the dragged arrow.
            topBowString.SetPosition(0, topBowString.transform.position);
            bottomBowString.SetPosition(0, bottomBowString.transform.position);

            topBowString.SetPosition(1, arrowStartPosition.transform.position);
            bottomBowString.SetPosition(1, arrowStartPosition.transform.position);

            // Shoot reads this vector's length as the draw strength; the value is refreshed every
            // unshot frame.
            bowTensionVector = bowZeroTensionPos.position - arrowStartPosition.position; ;
        }

        void Update()
        {
            // The Unity null check covers frames where the game manager is absent.
            if (!OkcuGameManager.Instance || OkcuGameManager.Instance.gameOver) return;

            if (isShooted == false)
            {
                OnBowTension();
            }
            else
            {
                if (!isSticked)
                {
                    RotateShootingAngle();
                }
            }

            // Each frame with the flag set schedules canShoot one second out, so the flag clears
            // about a second after release.
            if (isMouseUpped)
            {
                Invoke("canShoot", 1f);
            }
        }

        void canShoot()
        {
            isMouseUpped = false;
        }

        void OnDrawGizmos()
        {
            Gizmos.color = Color.blue;
            Gizmos.DrawLine(transform.position, transform.position + transform.right * 5f);
            // touchPos stays at the origin until the first drag.
            Gizmos.DrawSphere(FindNearestPointOnLine(transform.position, transform.right, new Vector2(touchPos.x, touchPos.y)), 0.3f);
        }

        public void Shoot(float arrowSpeed)
        {
            if (OkcuGameManager.Instance.gameOver)
            {
                return;
            }

            trailRenderer.enabled = true;
            // A dynamic body lets the velocity and physics move the arrow.
            rb.bodyType = RigidbodyType2D.Dynamic;
            // Speed is arrowSpeed times draw length; e.g. arrowSpeed 10 with the nock 1.5 units
            // from rest gives speed 15 along the arrow's forward axis.
            rb.velocity = (Vector2)transform.right * arrowSpeed * bowTensionVector.magnitude;
            // Aligns the arrow to its velocity at once, before the next Update.
            RotateShootingAngle();
            // Setting this stops dragging, string redraws and the Bow's aiming.
            isShooted = true;
            Debug.Log($"Arrow: Shoot => bowTensionVector.magnitude= {bowTensionVector.magnitude} velocity = {rb.velocity}");

            topBowString.enabled = false;
            bottomBowString.enabled = false;



            OkcuGameManager.Instance.PlaySFX(OkcuGameManager.OkcuSFX.ArrowShoot);
            OkcuGameManager.Instance.totalArrowsShooted = OkcuGameManager.Instance.totalArrowsShooted +1;

        }

        void RotateShootingAngle()
        {
            Debug.Log($"RotateShootingAngle velocity = {rb.velocity}");
            // Atan2 turns the velocity into a heading; velocity (1,1) gives 45°, about the z axis.
            float angle = Mathf.Atan2(rb.velocity.y, rb.velocity.x) * Mathf.Rad2Deg;
            transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
        }

        void OnBecameInvisible()
        {
            Debug.Log("OnBecameInvisible");
        }

        void OnTriggerEnter2D(Collider2D collision)
        {
            // The balloon check runs even after the arrow has stuck, separately from the target
            // check below.
            if (collision.tag == "Balloons")
            {
                Instantiate(blastEffect, collision.transform.position, Quaternion.identity);
                Destroy(collision.gameObject);
                OkcuGameManager.Instance.PlaySFX(OkcuGameManager.OkcuSFX.BalloonPop);
                int score = 50;
                GameObject point = Instantiate(floatingPointPrefab, collision.transform.position, Quaternion.identity);
                point.GetComponent<TextMeshPro>().text = "+" + score;
                OkcuGameManager.Instance.UpdateScore(score);
            }
            if (!isSticked)
            {
                if (collision.gameObject.tag == "Dart" ||
                collision.gameObject.tag == "10p" ||
                collision.gameObject.tag == "20p" ||
                 collision.gameObject.tag == "50p")
                {
                    // Freezing stops all motion, and isSticked stops RotateShootingAngle from
                    // turning the arrow.
                    rb.constraints = RigidbodyConstraints2D.FreezeAll;

                    isSticked = true;
                    OkcuGameManager.Instance.PlaySFX(OkcuGameManager.OkcuSFX.TahtaHit);
                    // Both delays are 1.7 s, so the new arrow is requested as this one is removed.
                    Destroy(gameObject, 1.7f);
                    OkcuGameManager.Instance.Invoke("ReloadArrow", 1.7f);

                    // Dart and any other tag in the list score 10, 20p scores 20, 50p scores 50.
                    int score = 10;
                    if (collision.gameObject.tag == "10p")
                    {
                        score = 10;
                    }
                    else if (collision.gameObject.tag == "20p")
                    {
                        score = 20;
                    }
                    else if (collision.gameObject.tag == "50p")
                    {
                        score = 50;
                    }
                    else
                    {
                        score = 10;
                    }
                    GameObject point = Instantiate(floatingPointPrefab, collision.transform.position, Quaternion.identity);
                    point.GetComponent<TextMeshPro>().text = "+" + score;
                    OkcuGameManager.Instance.UpdateScore(score);
                }
            }
        }
    }
}
