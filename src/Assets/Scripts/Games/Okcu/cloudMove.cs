/*
 * Moves a cloud back and forth at 0.8 units per second, turning around when its edge passes a
 * screen edge. Start reads both edges from the camera viewport at the cloud's depth; width gives
 * the cloud's extent and is also drawn as a gizmo.
 */
using UnityEngine;
namespace Assets.Scripts.Games.Okcu
{
    public class cloudMove : MonoBehaviour
    {

        public float width, height;
           
           
        private float speed = 0.8f;
        private bool rightMove = true;
        float xmax, xmin;

        public void OnDrawGizmos()
        {
            Gizmos.DrawWireCube(transform.position, new Vector3(width, height));
        }
        // Start is called before the first frame update
        void Start()
        {
            float positionZ = transform.position.z - Camera.main.transform.position.z;
            Vector3 worldMaxPosition = Camera.main.ViewportToWorldPoint(new Vector3(0, 0, positionZ));
            Vector3 worldMinPosition = Camera.main.ViewportToWorldPoint(new Vector3(1, 0, positionZ));
            // Despite the local names, xmax ends up as the right screen edge and xmin as the left.
            xmax = worldMinPosition.x;
            xmin = worldMaxPosition.x;
        }

        // Update is called once per frame
        void Update()
        {
            if(rightMove == true)
            {
                transform.position += new Vector3((speed * Time.deltaTime), 0, 0);
            }
            else
            {
                transform.position +=  new Vector3(-(speed * Time.deltaTime), 0, 0);
            }
            float righttoPivot = transform.position.x + width / 2;
            float lefttoPivot = transform.position.x - width/2;


            // Edges lie half the width from the pivot: a cloud 4 wide at x 8 reaches 10, so with
            // xmax 9 it turns left.
            if(righttoPivot > xmax)
            {
                rightMove = false;
                return;
            }else if(lefttoPivot < xmin)
            {
                rightMove = true;
                return;
            }
        }
    }
}
