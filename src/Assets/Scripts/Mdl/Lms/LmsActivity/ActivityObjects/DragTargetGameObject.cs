/*
 * Drop target for draggable objects. On a 2D collision it matches the other object's tag against
 * soundsMap to start its particle effect, and against touchAnimations to play an Animator state.
 * When the tag is "Draggable", it freezes that object's rigidbody, moves it one unit further along
 * z than itself, fades its sprite out over 0.4 s, and raises collisionEvent.
 */
using Assets.Scripts.App.Comp.SceneComp;
using DG.Tweening;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

namespace Assets.Scripts.Mdl.Lms.LmsActivity.ActivityObjects
{
    /// <summary>
    /// Drag and drop komponenti but implementasyonu visual note gelen ama IBActivity ler üzerin de kullanaabilir
    /// </summary>
    public class DragTargetGameObject : MonoBehaviour
    {
	    public ParticleSystem effecter;

        public List<TouchSounds> soundsMap;

        /// <summary>
        /// başka bir objeye dokunulduğunda çalışacak olan animasyonlar
        /// </summary>
        public List<DicItem> touchAnimations;

        /// <summary>
        /// Eşleşme gerçekleştiğinde çalışacak olan event
        /// </summary>
        public UnityEvent collisionEvent;

        void Awake()
        {
            // Awake creates a new event, so listeners must be added in code after Awake, and any
            // assigned earlier are replaced.
            this.collisionEvent = new UnityEvent();
        }


        void OnMouseDown()
        {

        }


        void OnCollisionEnter2D(Collision2D collision)
        {
            string name = collision.gameObject.name;
            string tag = collision.gameObject.tag;
                   
            if (this.soundsMap!=null)
            {
                // Matching uses the tag, not the name, and duplicate tags in the list make
                // SingleOrDefault throw.
                var bok = this.soundsMap.SingleOrDefault(x => x.name == tag);
                if(bok!= null)
                {
                    var op = bok.clip;
                    if (this.effecter != null)
                    {
                        this.effecter.gameObject.SetActive(true);
                        this.effecter.Play();
                    }
                }            
            }

            if (this.touchAnimations != null)
            {
                var bok = this.touchAnimations.SingleOrDefault(x => x.key == tag);
                if (bok!=null)
                {
                 this.GetComponent<Animator>().Play(bok.value);
                }
            }

            if (tag == "Draggable")
            {
                Debug.Log("ground hit edildi ..............................");
                var rigidBody = collision.rigidbody;
                // Making the body kinematic stops physics from moving the dropped object any
                // further.
                rigidBody.isKinematic = true;
                var objPos = collision.gameObject.transform.position;
                objPos.z = this.transform.position.z + 1;
                collision.gameObject.transform.position = objPos;

                SpriteRenderer renderer = collision.gameObject.GetComponent<SpriteRenderer>();
                // Only the alpha fades to 0, and the object itself stays active.
                DOTween.ToAlpha(() => renderer.color, x => renderer.color = x, 0, 0.4f);
                collisionEvent.Invoke();
            }
        }

        void OnMouseDrag()
        {
        
        }
    }
}
