using UnityEngine;
namespace Assets.Scripts.Games.Okcu
{
    public class DestroyFloatingPoints : MonoBehaviour
    {
        void Start()
        {
        
        }

        // Update is called once per frame
        void Update()
        {
            // Calling Destroy every frame keeps re-requesting it; the object goes about half a
            // second after its first Update.
            Destroy(gameObject, 0.5f);
        }


       
    }
}
