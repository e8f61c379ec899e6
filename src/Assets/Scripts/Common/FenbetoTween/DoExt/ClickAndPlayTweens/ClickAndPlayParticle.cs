/*
 * On each click on its 2D collider, spawns a new copy of particleRef and plays it. Without
 * particleParent, the copy goes under this object's parent at this object's world position. With
 * particleParent set, it goes under that object at local origin. Every click makes a new instance.
 */
using UnityEngine;
using DG.Tweening;

namespace Assets.Scripts.Common.FenbetoTween.DoExt.ClickAndPlayTweens
{

    [RequireComponent(typeof(BoxCollider2D))]
    public class ClickAndPlayParticle : MonoBehaviour
    {
        public ParticleSystem particleRef;
        public GameObject particleParent;

        // Start is called before the first frame update
        void Start()
        {

        }

        void OnMouseDown()
        {
            var particleParenTr = this.transform.parent;
            if (particleParent != null)
            {
                particleParenTr = particleParent.transform;
            }
            var particle = Object.Instantiate<ParticleSystem>(particleRef, particleParenTr);

            if (particleParent == null)
            {
                particle.transform.position = this.transform.position;
            }
            else
            {
                particle.transform.localPosition = Vector3.zero;
            }

            // A particle prefab saved inactive is switched on so that Play shows something.
            if (!particle.gameObject.activeSelf)
            {
                particle.gameObject.SetActive(true);
            }
            particle.Play();
        }


    }
}
