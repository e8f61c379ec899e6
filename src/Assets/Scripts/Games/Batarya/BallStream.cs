/*
 * Drives the chain of balls as a linked list ordered from the newest spawned ball at First to the
 * front of the chain at Last. Start creates the list and spawns initialBallCount balls. On each
 * physics step FixedUpdate walks the list, moving balls toward their WayPoint targets while
 * keeping neighbours touching, and updates streamProgressRatio. A gap wider than three radii halts
 * the balls beyond it until the gap closes, and then the same-colour run at the join is checked
 * for explosion. InsertBall splices an incoming ball into the chain and pushes its neighbours
 * forward, and pauseMoving halts all movement.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace Assets.Scripts.Games.Batarya
{
    public class BallStream : MonoBehaviour
    {
        public LinkedList<Ball> stream;
        public int initialBallCount;

        public bool pauseMoving;

        public Transform StartPosition;
        /// <summary>
        /// The node just past a gap; it is set when the walk stops at a gap and cleared once the
        /// gap has closed and the explosion check starts.
        /// </summary>
        public LinkedListNode<Ball> firstBallOfSegmentedPart;

        public static BallStream Instance;
        /// <summary>
        /// The Last node's targetIndex divided by the waypoint count; BataryaGameManager reads it
        /// at game over to rate a win.
        /// </summary>
        public float streamProgressRatio;

        public void Awake()
        {
            Instance = this;
        }

        void Start()
        {
            stream = new LinkedList<Ball>();
            StartCoroutine(SpawnWave());
        }

        private void CalculateStreamProgressRatio()
        {
            if(stream.Count>0)
            {
                // Uses the front ball's current target, e.g. target 4 of 10 points gives 0.4.
                int targetBall=stream.Last.Value.targetIndex;
                int headBall=WayPoint.points.Length;
                streamProgressRatio=(float)targetBall/(float)headBall;

            }
        }
        private void FixedUpdate()
        {
            if (!pauseMoving)
            {
                // The walk starts at First, so nodes nearer First move before a gap is met, while
                // nodes past it wait.
                MoveBallsRecursively(stream.First, false);
                CalculateStreamProgressRatio();
            }
        }

        private void MoveBallsRecursively(LinkedListNode<Ball> ball, bool stopBall)
        {
            if (pauseMoving)
                return;
            if (ball != null)
            {

                // A gap of more than three radii to the previous node ends the walk here: this
                // node and every node after it stay put while the nodes nearer First keep moving
                // to close the gap. The First node's distance counts as 0.
                if (CalculateDistanceToPreviousBall(ball) >
                    ball.Value.ballRadius * 3) // Eğer bir önceki top ile aralarında area tipinden bir açın varsa
                {
                    firstBallOfSegmentedPart = ball;
                    return;
                }

                // Meeting the marked node again means the gap has closed; its colour run is
                // checked after 0.3 s, and the early return holds the nodes after it for one more
                // step.
                if (ball == firstBallOfSegmentedPart)
                {
                    StartCoroutine(ExplodeBallsWithSameColor(ball, 0.3f));
                    firstBallOfSegmentedPart = null;
                    return;
                }

                Vector3 dir = WayPoint.points[ball.Value.targetIndex].position - ball.Value.transform.position;
                // The step length is fixedDeltaTime, so every ball moves one unit per second
                // toward its current waypoint.
                Vector3 distToMove = dir.normalized * Time.fixedDeltaTime; // movementDir


                // The move is skipped if the step would bring this ball closer than 1.9 radii to
                // the next node, or farther than 2.1 radii from the previous one, which keeps
                // neighbours about one diameter apart.
                bool nextBallInContacwt = (ball.Next != null) && (Vector3.Distance(
                                              ball.Value.transform.position + distToMove,
                                              ball.Next.Value.transform.position) <
                                          ball.Value.ballRadius * 1.9f); // Eğer sonraki top ile çarpışıyorsa
                bool prevBallInContact = (ball.Previous != null) && (Vector3.Distance(
                                             ball.Value.transform.position + distToMove,
                                             ball.Previous.Value.transform.position) >
                                         ball.Value.ballRadius * 2.1f);


                if (!nextBallInContacwt && !prevBallInContact)
                {
                    ball.Value.transform.Translate(distToMove, Space.World);
                }

                MoveBallsRecursively(ball.Next, false);
            }
        }

        private void ShiftBallsRecursively(LinkedListNode<Ball> ball, float shiftAmount)
        {
            if (ball != null)
            {
                Vector3 dir = WayPoint.points[ball.Value.targetIndex].position - ball.Value.transform.position;
                // Each tween moves its ball shiftAmount toward its own waypoint over 0.3 s; the
                // recursion covers every node from the start node to Last.
                ball.Value.transform.DOMove(ball.Value.transform.position + shiftAmount * dir.normalized, 0.3f);
                ShiftBallsRecursively(ball.Next, shiftAmount);
            }
        }

        /// <summary>
        /// Steps back through Previous while the colour matches and returns the node of that run
        /// nearest First.
        /// </summary>
        private LinkedListNode<Ball> SearchBackwardsSameColor(LinkedListNode<Ball> ball, Ball.BallType materielType)
        {
            if (ball.Previous != null)
            {
                if (ball.Previous.Value.type == materielType)
                    return SearchBackwardsSameColor(ball.Previous, materielType);
            }

            return ball;
        }

        private void DetectingExplosion(LinkedListNode<Ball> ball, Ball.BallType materielType,
            List<LinkedListNode<Ball>> ballsToExplode)
        {

            // Collects the run from this node toward Last while the type matches; because the
            // recursive call comes before Add, the list fills from the far end of the run
            // backward.
            if (ball.Value.type == materielType)
            {

                if (ball.Next != null)
                {
                    DetectingExplosion(ball.Next, materielType, ballsToExplode);
                }

                ballsToExplode.Add(ball);

            }


            else
                return;
        }

        private float CalculateDistanceToPreviousBall(LinkedListNode<Ball> ball)
        {
            if (ball.Previous != null)
            {
                return Vector3.Distance(ball.Value.transform.position, ball.Previous.Value.transform.position);
            }
            // The First node has no previous ball, so its distance counts as zero and it never
            // marks a gap.
            return 0;
        }
        
        
        public IEnumerator ExplodeBallsWithSameColor(LinkedListNode<Ball> insertedBall, float explosionDelay)
        {
            
            // The run around the inserted node is measured before the delay: for A, B, B, inserted
            // B, B, C it holds the four B nodes.
            var firstBall = SearchBackwardsSameColor(insertedBall, insertedBall.Value.type);
            var ballsToExplode = new List<LinkedListNode<Ball>>();

            DetectingExplosion(firstBall, insertedBall.Value.type, ballsToExplode);


            yield return new WaitForSeconds(explosionDelay);
            // Only runs of three or more are removed; each node is unlinked from the stream before
            // its ball explodes.
            if (ballsToExplode.Count>2)
            {
                foreach (var t in ballsToExplode)
                {
                    stream.Remove(t.Value);
                    t.Value.ExplodeAndDestroy();
                }
            }
            
        }

        public LinkedListNode<Ball> InsertBall(LinkedListNode<Ball> colidedBall, GameObject ballToInsert)
        {

            var newBall = new LinkedListNode<Ball>(ballToInsert.GetComponent<Ball>());
            
            // Movement is paused while the list and the positions are being changed.
            pauseMoving = true;
            // The incoming ball's physics velocity is cleared, so only the tweens move it.
            newBall.Value.GetComponent<Rigidbody>().velocity = Vector3.zero;

            // When the hit node is Last, the new ball takes its spot and target, is linked after
            // it, and is then pushed one diameter on.
            if (colidedBall.Next == null)
            {
                
                    newBall.Value.transform.DOMove(colidedBall.Value.transform.position, 0.3f);

                    newBall.Value.targetIndex = colidedBall.Value.targetIndex;
                    stream.AddAfter(colidedBall, newBall);
                    ShiftBallsRecursively(newBall, 2 * newBall.Value.ballRadius);
               
            }
            else if (colidedBall.Previous == null)
            {
                // When the hit node is First, the new ball takes its spot before it in list order,
                // and the hit node and every node after it shift one diameter forward.
                newBall.Value.transform.DOMove(colidedBall.Value.transform.position, 0.3f);
                newBall.Value.targetIndex = colidedBall.Value.targetIndex;
                stream.AddBefore(colidedBall, newBall);
                ShiftBallsRecursively(colidedBall, 2 * newBall.Value.ballRadius);
                
                
                
            }
            else
            {
                var distanceToNextBall = Vector3.Distance(ballToInsert.transform.position,
                    colidedBall.Next.Value.transform.position);

                var distanceToPrevBall = Vector3.Distance(ballToInsert.transform.position,
                    colidedBall.Previous.Value.transform.position);

                // If the ball is closer to the previous node, it takes the hit node's slot and
                // pushes that node and all later nodes forward. Otherwise it takes the next node's
                // slot and pushes from that node on.
                if (distanceToNextBall > distanceToPrevBall)
                {
                    Debug.Log("distanceToNextBall > distanceToPrevBall");
                    newBall.Value.transform.DOMove(colidedBall.Value.transform.position, 0.3f);
                    newBall.Value.targetIndex = colidedBall.Value.targetIndex;
                    stream.AddBefore(colidedBall, newBall);
                    ShiftBallsRecursively(colidedBall, 2 * newBall.Value.ballRadius);
                }
                else
                {
                    Debug.Log("distanceToNextBall < distanceToPrevBall");
                    newBall.Value.transform.DOMove(colidedBall.Next.Value.transform.position, 0.3f);
                    newBall.Value.targetIndex = colidedBall.Next.Value.targetIndex;
                    stream.AddAfter(colidedBall, newBall);
                    ShiftBallsRecursively(newBall.Next, 2 * newBall.Value.ballRadius);
                }
            }
            
            pauseMoving = false;
            return newBall;
           
        }
        
        
        /// <summary>
        /// Spawns the starting chain at one ball every 0.05 s.
        /// </summary>
        IEnumerator SpawnWave()
        {
            for (int i = 0; i < initialBallCount; i++)
            {
                SpawnBallToQueue();
                yield return new WaitForSeconds(.05f);
            }
        }
        
        void SpawnBallToQueue()
        {
            Vector3 from;
            GameObject ballGameObject;
           
            if (stream.First != null)
            {
                var pos = stream.First.Value.transform.position;
                // Each new ball sits one diameter along +x from the current First, at z 0; the
                // first one spawns at StartPosition.
                from = new Vector3(pos.x + stream.First.Value.ballRadius*2, pos.y,0);
            }
            else
            {
                from = StartPosition.position;
            }


            ballGameObject =  Instantiate(BataryaGameManager.Instance.ballPrefab, from, StartPosition.rotation);
            // New balls are added at First, so the earliest spawned ball ends up at Last.
            stream.AddFirst(ballGameObject.GetComponent<Ball>());
        }
        
        
        
    }
}
