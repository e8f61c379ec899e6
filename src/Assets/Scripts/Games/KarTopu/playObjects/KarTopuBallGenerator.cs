/*
 * Spawns thrown balls: the inactive prefab is hidden at Start, and each GenerateNewBall clones it
 * under this object, sends it to the given world point and returns the clone so a hit character
 * can keep it.
 */
using UnityEngine;

namespace Assets.Scripts.Games.KarTopu.playObjects {
    public class KarTopuBallGenerator : MonoBehaviour {
        public Camera cam;
        public KartopuBallView ballPrefab;
        void Start() {
            ballPrefab.gameObject.SetActive(false);
        }

        public KartopuBallView GenerateNewBall(Vector2 screenPosition , Vector3 wordPosition) {

            var dir = this.cam.transform.forward;

            RaycastHit rayHit;
            Physics.Raycast(this.cam.transform.position, this.cam.transform.forward, out rayHit);

            var newBall = Instantiate(ballPrefab, this.transform, false);
            newBall.SetDestPoint(wordPosition);
            return newBall;
        }
    }
}
