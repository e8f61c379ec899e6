/*
 * Rotates this object about its Z axis by angle × speed degrees per second, caching the transform
 * in Start.
 */
using UnityEngine;

namespace Assets.Scripts.Games.DenizMacerasi
{
    public class FireballMove : MonoBehaviour {

        private Transform tr;
        public float speed;
        public float angle;
        void Start () {
            this.tr = this.transform;
        }
	
        void Update () {
            this.tr.Rotate(new Vector3(0f,0f, angle * Time.deltaTime * speed));
        }
    }
}
