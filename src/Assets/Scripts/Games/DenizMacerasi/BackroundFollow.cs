/*
 * Keeps this object at the main camera's X and Y each frame, so the background moves with the
 * view.
 */
using UnityEngine;

namespace Assets.Scripts.Games.DenizMacerasi
{
    public class BackroundFollow : MonoBehaviour {

        private Transform cam;

        void Start () {
            // The camera is looked up by the exact name "Main Camera"; Update needs it to be
            // found.
            cam = GameObject.Find("Main Camera").transform;
        }
	
        void Update () {
            gameObject.transform.position = new Vector2(this.cam.position.x, this.cam.position.y);
        }
    }
}
