/*
 * When something collides with this floor, destroys it if its name contains "Egg".
 */
using UnityEngine;

namespace Assets.Scripts.Games.EggCatching.PlayObjects
{
    public class ECBasementView : MonoBehaviour {

        private void OnCollisionEnter2D(Collision2D collision)
        {
            if (collision.gameObject.name.IndexOf("Egg") > -1)
            {
                Destroy(collision.gameObject);
            }
        }
    }
}
