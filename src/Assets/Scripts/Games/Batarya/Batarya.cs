/*
 * Aims and fires the shooter's balls. Each frame the object turns toward the mouse; a click after
 * the 0.5 s cooldown fires a copy of the ball template toward the cursor and starts DecideSprite
 * to pick the colour of the next shot. The colour is drawn at random from randomNoList, whose
 * codes 1 to 4 mean green, purple, red and yellow. ballTypeControl drops a code once no object
 * with that colour's fired-ball name can be found. The chosen colour is written onto the template,
 * so the next Instantiate copies it, and onto bulletStatic as the preview.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Games.Batarya
{
    public class Batarya : MonoBehaviour
    {
        public Material Egg_GreenMaterial;
        public Material Egg_PurpMaterial;
        public Material Egg_RedMaterial;
        public Material Egg_YellowMaterial;
        /// <summary>
        /// The material of the colour last chosen by DecideSprite; it is also applied to the ball
        /// template.
        /// </summary>
        public Material CurrentMaterial;
        private Vector3 dir;


        public bool first = true;
        /// <summary>
        /// The template Fire instantiates; DecideSprite changes its type and material, so each shot
        /// carries the colour chosen before it.
        /// </summary>
        public GameObject ball;
        /// <summary>
        /// The preview shown at the cannon, hidden while a colour is being chosen.
        /// </summary>
        public GameObject bulletStatic;
        public Transform SpawnPoint;
        GameObject go;

        /// <summary>
        /// Minimum time between shots, in seconds.
        /// </summary>
        const float DEFAULT_FIRE_TIMER_COUNT = 0.5f;
        float timerCount = DEFAULT_FIRE_TIMER_COUNT;

        /// <summary>
        /// Colour codes still allowed for new shots: 1 green, 2 purple, 3 red, 4 yellow.
        /// </summary>
        private List<int> randomNoList;
        bool isContainList;
        /// <summary>
        /// False until DecideSprite has run once, so its first call cannot drop any colours.
        /// </summary>
        bool canRemove; 
        private void Awake()
        {
            randomNoList = new List<int>();
            randomNoList.Add(1);
            randomNoList.Add(2);
            randomNoList.Add(3);
            randomNoList.Add(4);
        }

        void Start()
        {
            canRemove = false;
            StartCoroutine(DecideSprite());
        }

        // Update is called once per frame
        void Update()
        {
            RotateToTop();
            // The timer keeps counting below zero between clicks; a click fires only once the
            // timer is negative, and firing resets it to 0.5.
            timerCount -= Time.deltaTime;
            if (timerCount < 0 && Input.GetMouseButtonDown(0))
            {
                timerCount = DEFAULT_FIRE_TIMER_COUNT;
                Fire();
                StartCoroutine(DecideSprite());

            }
               
        }


        void RotateToTop()
        {
 
            // The cursor's screen point is turned into world space, and the cannon's up axis is
            // pointed at it in the XY plane.
            Vector3 difference = Input.mousePosition;
            difference = Camera.main.ScreenToWorldPoint(difference);
            Vector2 dif = new Vector2(difference.x - this.transform.position.x,
                difference.y - this.transform.position.y);
            this.transform.up = dif;
           

        }
        void ballTypeControl()   
        {
            if (canRemove == true )
            {

                // A colour is dropped when GameObject.Find sees no active object with its
                // fired-ball name; Fire gives shots these names, and this class never adds a
                // dropped code back.
                if (GameObject.Find("greenBall") == null && randomNoList.Contains(1))
                {
                    randomNoList.Remove(1);
                    Debug.Log("green listeden silindi");

                }
                if (GameObject.Find("purpBall") == null && randomNoList.Contains(2))
                {
                    randomNoList.Remove(2);
                    Debug.Log("purp listeden silindi");

                }
                if (GameObject.Find("redBall") == null && randomNoList.Contains(3))
                {
                    randomNoList.Remove(3);
                    Debug.Log("red listeden silindi");

                }
                if (GameObject.Find("yellowBall") == null && randomNoList.Contains(4))
                {
                    randomNoList.Remove(4);
                    Debug.Log("yellow listeden silindi");

                }
            }

            Debug.Log(randomNoList.Count);

        }

        IEnumerator DecideSprite()
        {
            ballTypeControl();
            bulletStatic.SetActive(false);
            // The preview stays hidden for 0.3 s before the new colour appears.
            yield return new WaitForSeconds(.3f);
            isContainList = false;
            canRemove = true ;

            foreach (int num in randomNoList)
            {
                Debug.Log("Items in List: " + num);

            }

            // Random.Range with int bounds excludes the upper one, so rand is 1 to 4; draws repeat
            // until a code still in randomNoList comes up.
            while (!isContainList == true)  
            {

                int rand = Random.Range(1, 5);
                if (randomNoList.Contains(rand))
                {
                    switch (rand)
                    {
                        case 1:
                            bulletStatic.GetComponent<Renderer>().material = Egg_GreenMaterial;
                            CurrentMaterial = Egg_GreenMaterial;
                            ball.GetComponent<Ball>().type = Ball.BallType.EGG_GREEN;
                            isContainList = true;
                            break;
                        case 2:
                            bulletStatic.GetComponent<Renderer>().material = Egg_PurpMaterial;
                            CurrentMaterial = Egg_PurpMaterial;
                            ball.GetComponent<Ball>().type = Ball.BallType.EGG_PURP;
                            isContainList = true;
                            break;
                        case 3:
                            bulletStatic.GetComponent<Renderer>().material = Egg_RedMaterial;
                            CurrentMaterial = Egg_RedMaterial;
                            ball.GetComponent<Ball>().type = Ball.BallType.EGG_RED;
                            isContainList = true;
                            break;
                        case 4:
                            bulletStatic.GetComponent<Renderer>().material = Egg_YellowMaterial;
                            CurrentMaterial = Egg_YellowMaterial;
                            ball.GetComponent<Ball>().type = Ball.BallType.EGG_YELLOW;
                            isContainList = true;
                            break;

                        default:
                            break;
                    }

                }
                else
                {
                    isContainList = false;
                }

            }

            // The template and the preview both take the chosen material.
            ball.GetComponent<Renderer>().material = CurrentMaterial;
            bulletStatic.SetActive(true);
        }

        void Fire()
        {
            // The copy is created inactive, marked throwable, and only activated after its
            // direction has been computed.
            go = Instantiate(ball, SpawnPoint.position, Quaternion.identity);
            go.SetActive(false);
            go.GetComponent<Ball>().throwable = true;
            var mousePosition = Input.mousePosition;
            mousePosition = Camera.main.ScreenToWorldPoint(mousePosition);
            // z is set to 0 so that the shot travels in the XY plane.
            Vector3 res = new Vector3(mousePosition.x, mousePosition.y, 0);
            dir = res - this.transform.position;
            go.SetActive(true);
            // Launch speed is 10 units per second toward the cursor.
            go.GetComponent<Rigidbody>().velocity = dir.normalized * 10;
            BataryaGameManager.Instance.PlaySFX(BataryaGameManager.BataryaSFX.BallShoot);
            // Names the shot after its colour so that ballTypeControl can find it later; at most
            // one of these four calls matches.
            fireGoName(Ball.BallType.EGG_GREEN,"greenBall");
            fireGoName(Ball.BallType.EGG_RED,"redBall");
            fireGoName(Ball.BallType.EGG_PURP,"purpBall");
            fireGoName(Ball.BallType.EGG_YELLOW,"yellowBall");

        }

        void fireGoName(Ball.BallType ballType , string BallName)
        {
            if (go.GetComponent<Ball>().type == ballType)
            {
                go.name = BallName;
            }

        }

    }
}
