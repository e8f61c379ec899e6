/*
 * Patrols an enemy left and right. Each frame it casts a 2-unit ray down from just ahead of its
 * facing side; when that ray hits nothing on the obstacle layers, onGround becomes true and the
 * enemy turns 180 degrees about Y. Velocity is then set to 5 along its facing direction.
 */
using UnityEngine;

namespace Assets.Scripts.Games.DenizMacerasi
{
    public class EnemyRightLeftMove : MonoBehaviour {

        public bool onGround;
        float width;
        Rigidbody2D rb;
        public LayerMask obstacle;
        void Start () {
            // This is half the sprite width, so the ray origin width/2 ahead sits a quarter of the
            // full width from the center.
            width = GetComponent<SpriteRenderer>().bounds.extents.x;
            rb = GetComponent<Rigidbody2D>();

        }
	
        void Update () {
            RaycastHit2D hit = Physics2D.Raycast(transform.position + transform.right * width / 2, Vector2.down, 2f, obstacle);
            if(hit.collider != null)
            {
                onGround = false;
            }
            else
            {
                onGround = true;
            }
            if(onGround == true)
            {
                transform.eulerAngles += new Vector3(0f,180f,0f);
            }
            // Vertical velocity is forced to 0 every frame.
            rb.velocity = new Vector2(transform.right.x *5f,0f);
        }
        private void OnDrawGizmos()
        {
            Gizmos.color = Color.red;
            var pos = transform.position + transform.right * width / 2;
            

            // Draws the same probe ray in the editor for tuning.
            Gizmos.DrawLine(pos, pos + new Vector3(0f, -2f, 0f));
        }
    }
}
