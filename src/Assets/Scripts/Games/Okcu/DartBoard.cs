/*
 * Moves the board to a random on-screen spot 1.7 seconds after a collider enters its trigger. The
 * spot is drawn from the camera's viewport at the board's depth and kept inside margins from the
 * screen edges.
 */
using UnityEngine;




namespace Assets.Scripts.Games.Okcu
{
    public class DartBoard : MonoBehaviour
    {
        private float xMinPosition;
        private float xMaxPosition;
        private float yMinPosition;
        private float yMaxPosition;
        private float xPositionAdjustment;
        private float yPositionAdjustment;
    
        void Start()
        {
        
        }

        // Update is called once per frame
        void Update()
        {
        
        }
        private void OnTriggerEnter2D(Collider2D collision)
        {
            if (collision.gameObject)
            {
                // Invoke by name delays the jump, so repeated hits within the delay each schedule
                // their own move.
                Invoke("dartRandomPosition", 1.7f);
            }
        }
        void dartRandomPosition()
        {
            float positionZ = transform.position.z - Camera.main.transform.position.z;
            Vector3 worldMinPosition = Camera.main.ViewportToWorldPoint(new Vector3(0, 0, positionZ));
            Vector3 worldMaxPosition = Camera.main.ViewportToWorldPoint(new Vector3(1, 0, positionZ));
            // Margins are 5 units on the left, 2 on the right, 2 at the bottom and 3 at the top;
            // with side edges at -9 and 9, x comes from -4 to 7.
            xMinPosition = worldMinPosition.x + 5f;
            xMaxPosition = worldMaxPosition.x - 2f;
            float newXPosition = Random.Range(xMinPosition, xMaxPosition);

            Vector3 worldYMinPosition = Camera.main.ViewportToWorldPoint(new Vector3(0, 0, positionZ));
            Vector3 worldYMaxPosition = Camera.main.ViewportToWorldPoint(new Vector3(0, 1, positionZ));
            yMinPosition = worldYMinPosition.y + 2f;
            yMaxPosition = worldYMaxPosition.y - 3f;
            float newYPosition = Random.Range(yMinPosition, yMaxPosition);

            Vector3 newPosition = new Vector3(newXPosition, newYPosition, transform.position.z);
            gameObject.transform.position = newPosition;
        }
    }
}
