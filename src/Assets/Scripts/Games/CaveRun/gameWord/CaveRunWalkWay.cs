/*
 * Scrolls a fixed-size pool of path block bundles while the play scene is playing. Restart builds
 * poolCount bundles, chains them by nextBundle and places them from the bottom-left of the view,
 * each after the previous one with a random gap and clamped height. Once a second the leading
 * bundle is checked; when it has passed the left edge of the view it is removed, a new bundle is
 * appended after the last, and the old one is destroyed, so the pool size stays constant.
 */
using Assets.Scripts.Common.Utils.Display;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.Games.CaveRun.gameWord
{
    public class CaveRunWalkWay : MonoBehaviour
    {
        [HideInInspector]
        public int poolCount = 3;
        public float speed = 1f;
        /// <summary>
        /// Multiplier on speed; it starts at 1.6 and rises by 0.25 every 10 seconds, so after 30
        /// seconds it is 2.35.
        /// </summary>
        public float speedScale = 1.6f;
        [SerializeField]
        public Camera cam;
        [SerializeField]
        public Sprite[] blockSprites;
        [SerializeField]
        public CaveRunPathBlockBundle bundlePrefab;
        [SerializeField]
        public CaveRunPathBlockBundle currentBundle;
        [SerializeField]
        public List<CaveRunPathBlockBundle> bundlePool;

        private float startPosY;
        private float maxPosY;
        private float minPosY;

        /// <summary>
        /// Incremented before each bundle is built, so the first bundle of a restart gets 1.
        /// </summary>
        private int bundleCounter;
        private float checkTime;
        private float speedTimer = 0f;
        void Start()
        {
            
        }

        
        public void Restart()
        {
            bundleCounter = 0;
            speedScale = 1.6f;
            speedTimer = 0f;
            if (bundlePool != null)
            {
                ViewListUtils.ClearViewList(bundlePool);
            }
            bundlePool = new List<CaveRunPathBlockBundle>();
            for (var i = 0; i < poolCount; i++) CreateBundle(); 
            currentBundle = bundlePool[0];
            SetInitialPositions();
        }

        

        private CaveRunPathBlockBundle CreateBundle()
        {
            var counter = ++bundleCounter;
            var newBundle = Instantiate<CaveRunPathBlockBundle>(bundlePrefab, transform);
            newBundle.gameObject.SetActive(true);
            newBundle.BuildBundle(blockSprites, 10, cam, counter);
            bundlePool.Add(newBundle);
            return newBundle;
        }

        private void SetInitialPositions()
        {
            var botLeftPoint = cam.ViewportToWorldPoint(new Vector2(0, 0));
            var topRightPoint = cam.ViewportToWorldPoint(new Vector2(1, 1));
            botLeftPoint.z = 0;
            topRightPoint.z = 0;

            var newPos = botLeftPoint;
            // Heights are fractions of a block: for blockHeight 2, the first bundle sits 0.35
            // below the view bottom and later ones stay between 0.28 below and 0.35 above it.
            newPos.y -= (currentBundle.blockHeight/2f) * 0.35f;
            startPosY = newPos.y;
            maxPosY = botLeftPoint.y + currentBundle.blockHeight / 4f * 0.7f;
            minPosY = botLeftPoint.y - currentBundle.blockHeight / 2f * 0.28f;
            // Left margin of 5% of the top-right x coordinate.
            newPos.x += (topRightPoint.x) * 0.05f;

            for (var i=0; i< poolCount; i++)
            {
                var cur = bundlePool[i];
                if (i == 0)
                {
                    cur.transform.position = newPos;
                }
                else
                {
                    SetRelativePosition(cur, bundlePool[i - 1]);
                }
                if (i != poolCount - 1) cur.nextBundle = bundlePool[i + 1];
            }

        }

        void Update()
        {
            // This timer counts outside the isPlaying check, so speedScale keeps rising when not
            // playing until Restart resets it.
            speedTimer += Time.deltaTime;
            if (speedTimer > 10f)
            {
                speedScale += 0.25f;
                Debug.Log("speedScale Arttı: " + speedScale);
                speedTimer = 0f;
            }
            if (bundlePool != null && CaveRunPlayScene.ins && CaveRunPlayScene.ins.isPlaying)
            {
                checkTime += Time.deltaTime;
                var dX = Time.deltaTime * speed * speedScale;
                for (var i = 0; i < poolCount; i++) bundlePool[i].Tick(dX);

                if (checkTime > 1f)
                {
                    checkTime = 0;
                    var fst = bundlePool[0];

                    var fstNxtPos = fst.transform.position;
                    // A point one unit past the bundle's width; recycling waits until that point
                    // is left of the view, at viewport x below 0.
                    fstNxtPos.x += (fst.bundleWidth + 1) * 1f;

                    if (cam.WorldToViewportPoint(fstNxtPos).x < 0)
                    {
                        // Removing first keeps Last() on the previous tail and keeps the pool at
                        // poolCount, so the Tick loop indexes stay valid.
                        bundlePool.RemoveAt(0);
                        AppendNewBundle();
                        Destroy(fst.gameObject);
                    }
                }
            }
        }

        private void AppendNewBundle()
        {
            var curLast = bundlePool.Last();
            var newBundle = CreateBundle();

            SetRelativePosition(newBundle, curLast);
        }

        private void SetRelativePosition(CaveRunPathBlockBundle newBundle, CaveRunPathBlockBundle relativeBundle)
        {
            var nxtPos = relativeBundle.transform.position;
            var x0 = 2.2f;
            var x1 = 1.2f;

            // Each stage widens the gap by a tenth, capped at 1: at stage 3 the gap beyond the
            // previous bundle's collider width is 1.5 to 2.5.
            var stgClmpVal = CaveRunPlayScene.ins.stageDm.stageIndex / 10f;
            if(stgClmpVal > 1)
            {
                stgClmpVal = 1;
            }
            x1 += stgClmpVal;
            x0 += stgClmpVal;
            nxtPos.x += (relativeBundle.boxCollider.bounds.size.x) + Random.Range(x1, x0);
            // Height may change by up to 1.7 either way, then is clamped to the range set in
            // SetInitialPositions.
            var lqs = Random.Range(nxtPos.y - 1.7f, nxtPos.y + 1.7f);
            if (lqs > maxPosY)
            {
                lqs = maxPosY;
            }
            else if (lqs < minPosY)
            {
                lqs = minPosY;
            }
            nxtPos.y = lqs;
            newBundle.transform.position = nxtPos;
            relativeBundle.nextBundle = newBundle;
        }
    }
}
