/*
 * Patrols an enemy back and forth along a platform. Each frame it casts a ray 2 units down from a
 * point ahead of its centre. When that ray hits nothing on the ground layers, it turns 180 degrees
 * around Y, which reverses transform.right.
 */
using UnityEngine;

namespace Assets.Scripts.Games.ZipZip
{
    public class EnemyController : MonoBehaviour
    {
        private Rigidbody2D rb;
        private CapsuleCollider2D cc;
        private float width;
        public float speed;
        private bool OnGround;
        public LayerMask ground;
        void Start()
        {
            // extents.x is half the sprite's width, so the ray origin in Update sits a quarter of
            // the width ahead.
            width = gameObject.GetComponent<SpriteRenderer>().bounds.extents.x;
            rb = GetComponent<Rigidbody2D>();
            cc = GetComponent<CapsuleCollider2D>();
        }


        void Update()
        {
            
            Debug.DrawRay(transform.position + transform.right * width / 2, Vector2.down * 2, Color.red);

            if (Physics2D.Raycast(transform.position + transform.right * width / 2, Vector2.down, 2f, ground).collider != null)
            {
                OnGround = true;
            }
            else
            {
                OnGround = false;
            }
            
                if (!OnGround)
                {
                    transform.eulerAngles += new Vector3(0, 180, 0);
                }
            

            // Vertical velocity is forced to 0 each frame, so the enemy moves only horizontally.
            rb.velocity = new Vector2(transform.right.x * speed, 0);
        }
    }
}
