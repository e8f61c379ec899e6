/*
 * Removes objects leaving the play area: colliders tagged Balloons are destroyed, and a destroyed
 * arrow makes the game manager give the bow a new one.
 */
using UnityEngine;
namespace Assets.Scripts.Games.Okcu
{
    public class DestroyerField : MonoBehaviour
    {
        

        private void OnTriggerEnter2D(Collider2D collision)
        {

           

            if (collision.tag == "Balloons")
            {
                Destroy(collision.gameObject);
            }
            if (collision.gameObject.GetComponent<Arrow>())
            {
                Destroy(collision.gameObject);
                OkcuGameManager.Instance.ReloadArrow();
            }
        }
    }

}
