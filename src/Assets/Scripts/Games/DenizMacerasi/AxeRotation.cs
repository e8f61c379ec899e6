/*
 * Spins this object about its Z axis each frame, but only while the game manager exists and its
 * player is within 15 world units horizontally.
 */
using UnityEngine;

namespace Assets.Scripts.Games.DenizMacerasi
{
    public class AxeRotation : MonoBehaviour {

        public float speed;
        public float rotationDeegres;
        Transform playerTransform;

        void Start () {
	
        }

        void Update () {
            if(DenizMacerasiGameManager.Instance)
            {
                var player = DenizMacerasiGameManager.Instance.player;
                // The window is inclusive: with this object at x=100, it turns for player x from
                // 85 to 115.
                if (player && player.transform.position.x + 15 >= this.transform.position.x && player.transform.position.x -15 <= this.transform.position.x)
                {
                    this.transform.Rotate(new Vector3(0, 0, rotationDeegres * Time.deltaTime * speed));
                }
            }
        }
    }
}
