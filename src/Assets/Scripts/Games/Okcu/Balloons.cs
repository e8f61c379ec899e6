/*
 * Spawns balloons at random intervals as children of this object, each one a random prefab at a
 * random x across most of the camera's width, rising at a random speed. Update adds frame time to
 * a counter. When the counter reaches the current random delay, the counter resets, a new delay is
 * drawn and a balloon is created.
 */
using UnityEngine;

namespace Assets.Scripts.Games.Okcu
{
    public class Balloons : MonoBehaviour
    {
        public GameObject[] balloonPrefabs;
        private float time;
        private float maxTime = 3f, minTime = 0.2f;
        private float spawnTime;
        private Vector3 randomPosition;
        private float xMinRandom, xMaxRandom;

        void Start()
        {
            SetRandomTime();
            // The counter restarts from minTime rather than zero, so with spawnTime in 0.2–3 s the
            // real wait is 0–2.8 s.
            time = minTime;
        }

        void Update()
        {
            timeMethod();
        }

        void SpawnObject()
        {
            BalloonsInstantiate();
        }

        void SetRandomTime()
        {
            spawnTime = Random.Range(minTime, maxTime);
        }

        void timeMethod()
        {
            time += Time.deltaTime;

            if (time >= spawnTime)
            {
                time = minTime;
                SetRandomTime();
                SpawnObject();
            }
        }

        void BalloonsInstantiate()
        {
            // Create an Vector3 with the Z position of the object that is to be positioned
            float zDepth = transform.position.z - Camera.main.transform.position.z;

            // Compute the bottom corners of the viewport at the correct depth
            Vector3 rayCentre = Camera.main.ViewportToWorldPoint(new Vector3(0f, 0f, zDepth));
            Vector3 rayCentreRight = Camera.main.ViewportToWorldPoint(new Vector3(1f, 0f, zDepth));

            // Spawn x runs from 6 units right of the view's left edge to its right edge, measured
            // at this object's depth.
            xMinRandom = rayCentre.x + 6;
            xMaxRandom = rayCentreRight.x;

            float random = Random.Range(xMinRandom, xMaxRandom);
            // The integer overload of Random.Range is used here, so the height is a whole number.
            float randomY = Random.Range(-6, -12);

            randomPosition = new Vector3(random, randomY, transform.position.z);
            balloonInstantiate(balloonPrefabs[Random.Range(0, balloonPrefabs.Length)]);
        }

        void balloonInstantiate(GameObject balloonPrefab)
        {
            GameObject b = Instantiate(balloonPrefab, randomPosition, Quaternion.identity);
            // Integer Random.Range excludes its maximum, so upward speed is 1, 2, 3 or 4.
            b.GetComponent<Rigidbody2D>().velocity = new Vector2(0, Random.Range(1, 5));
            b.transform.parent = transform;
        }
    }
}
