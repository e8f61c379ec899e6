/*
 * A thrown ball: SetDestPoint activates it, tweens it to the point at its own z in 0.6 seconds and
 * shrinks it over 1.5 seconds, while Update also drifts it along direction.
 */
using DG.Tweening;
using UnityEngine;

namespace Assets.Scripts.Games.KarTopu.playObjects {
    public class KartopuBallView : MonoBehaviour {
        public Vector3 direction;

        void Update() {
            this.transform.Translate( direction * Time.deltaTime * 10);
        }

        public void SetDestPoint(Vector3 point) {
            this.gameObject.SetActive(true);
            point.z = this.transform.position.z;
            this.transform.DOMove(point, 0.6f);
            this.transform.DOScale(0.01f, 1.5f);
        }
    }
}
