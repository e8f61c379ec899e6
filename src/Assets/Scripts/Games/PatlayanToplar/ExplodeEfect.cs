/*
 * Spawns a colour-matched particle prefab at the object's position and destroys the spawned copy
 * after one second. ColorEfect, set per prefab, picks which effect GetEffect uses.
 */
using UnityEngine;

namespace Assets.Scripts.Games.PatlayanToplar
{
    public class ExplodeEfect : MonoBehaviour
    {
        public GameObject EfectYellow;
        public GameObject EfectGreen;
        public GameObject EfectGrey;
        public GameObject EfectRed;
        public GameObject EfectPurple;


        public EfectColor ColorEfect;
        public enum EfectColor
        {
            None,
            YellowEf,
            GreenEf,
            GreyEf,
            RedEf,
            PurpleEf,
        }




        public void InstantiateEfect(GameObject ParticleInstantiate)
        {

            GameObject Explode = Instantiate(ParticleInstantiate, transform.position, Quaternion.identity);
 
            // The spawned effect removes itself one second later, so repeated explosions don't
            // pile up.
            Destroy(Explode, 1.0f);
        }

        public void GetEffect()
        {

            if (ColorEfect == EfectColor.GreenEf)
            {
                InstantiateEfect(EfectGreen);
            }
            else if (ColorEfect == EfectColor.GreyEf)
            {
                InstantiateEfect(EfectGrey);
            }
            else if (ColorEfect == EfectColor.RedEf)
            {
                InstantiateEfect(EfectRed);
            }
            else if (ColorEfect == EfectColor.PurpleEf)
            {
                InstantiateEfect(EfectPurple);
            }
            else
            {
                // None, YellowEf and any other unmatched value all use the yellow effect.
                InstantiateEfect(EfectYellow);
            }

        }
    }
}
