/*
 * Moves the camera to the player's X, clamped between minX and maxX, leaving Y and Z unchanged.
 */
using UnityEngine;

namespace Assets.Scripts.Games.DenizMacerasi
{
    public class CameraController : MonoBehaviour {

        Transform playerTransform;

        public float minX;
        public float maxX;
        void Start () {
            playerTransform = GameObject.Find("Player").transform;
        }
	
        void Update () {
            // Example: minX 0, maxX 50 and player at -3 give camera X 0.
            transform.position = new Vector3(Mathf.Clamp(playerTransform.position.x, minX, maxX), transform.position.y, transform.position.z);
        }
    }
}
