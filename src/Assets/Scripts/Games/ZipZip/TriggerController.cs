/*
 * Sits on a child of the player and tracks whether it overlaps ground. Entering a
 * ZipZipGround-tagged collider sets the parent PlayerController's onGroundTriggerControl, which
 * Update needs before a bounce can start.
 */
using UnityEngine;

namespace Assets.Scripts.Games.ZipZip
{
    public class TriggerController : MonoBehaviour
    {
        public GameObject trigger;
        void Start()
        {
            
        }

        
        void Update()
        {
            
        }

        private void OnTriggerEnter2D(Collider2D collision)
        {
            if(collision.gameObject.CompareTag("ZipZipGround")) // sadece zemin ile collision'a girince sağlayan.
            {
                GetComponentInParent<PlayerController>().onGroundTriggerControl = true;
            }

        }

        private void OnTriggerExit2D(Collider2D collision)
        {
            // Only leaving a ground-tagged collider disarms it.
            if(collision.gameObject.CompareTag("ZipZipGround"))
                GetComponentInParent<PlayerController>().onGroundTriggerControl = false;
        }
    }
}
