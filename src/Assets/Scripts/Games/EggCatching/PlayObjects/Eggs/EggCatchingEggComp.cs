/*
 * Drives one falling egg. On Start it gets a random spin and a downward impulse. When it collides
 * with the object named "basketRenderer" during play, its IEggBehaviour component applies the
 * effect, the basket reacts, and the egg is parented to the basket. Any hit on the basket then
 * fades the egg out and destroys it. Touching the "topBorder" trigger plays one of two swoosh
 * sounds at random.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Common.Belnovio;
using DG.Tweening;
using UnityEngine;

namespace Assets.Scripts.Games.EggCatching.PlayObjects.Eggs
{
    public  class EggCatchingEggComp : MonoBehaviour {
        private  Rigidbody2D _rigid;
        
        void Awake()
        {
        }

        void Start()
        {
            // r is drawn from -5 to 5 and pushed out of (-1, 1), so the spin magnitude is at least
            // 1; for example, 0.3 becomes 1 and -0.6 becomes -1.
            var magitude = -5f;
            var maxm = 5f;
            float r = UnityEngine.Random.Range(magitude, maxm);
            if(0 > r && r > -1)
            {
                r = -1;
            }
            if(0 < r && r < 1)
            {
                r = 1;
            }
            var movementY = Mathf.Abs(r);

            this.rigid.AddTorque(r);

            var force = Vector2.zero;
            // The downward impulse is 0.3 × |r|, so faster-spinning eggs also fall faster; r = -4
            // gives 1.2 down.
            force.y = -movementY * 0.3f;
            this.rigid.AddForce(force, ForceMode2D.Impulse);
        }

        /// <summary>
        /// Caches the Rigidbody2D on first use, so Start can rely on it although Awake does
        /// nothing.
        /// </summary>
        Rigidbody2D rigid
        {
            get
            {
                if (!_rigid)
                {
                    _rigid = GetComponent<Rigidbody2D>();
                }
                return _rigid;
            }

        }

        private void OnCollisionEnter2D(Collision2D collision)
        {
            var goObj = collision.gameObject;
            if (goObj.name == "basketRenderer")
            {
                // After the round ends, eggs that land have no effect but still fade out.
                if (!EggCatchingPlayScene.instance.gameEnd)
                {
                    Debug.Log(goObj.name + " ________________");
                    var basket = EggCatchingPlayScene.instance.basketComp;

                    var behaviour = this.transform.GetComponent<IEggBehaviour>();
                    // An egg without a behaviour component is still parented to the basket, but
                    // triggers no catch reaction.
                    if (behaviour != null)
                    {
                        behaviour.OnHitBasket(basket);
                        basket.OnEggCatched(goObj);
                    }
                    this.gameObject.transform.SetParent(basket.gameObject.transform, true);
                }
                StartCoroutine(DelayedDestroy());
            }
        }

        void OnTriggerEnter2D(Collider2D collision)
        {
            if(collision.gameObject.name == "topBorder")
            {
                var fileName = "";
                if (RandomUtil.NextBool())
                {
                    fileName = "swoosh1";
                }
                else
                {
                    fileName = "swoosh3";
                }
                EggCatchingPlayScene.instance.egg_sfx.Play(fileName, false);
            }
        }

        IEnumerator DelayedDestroy()
        {
            // Waits for the end of the frame, then a 0.1-second DOTween fade destroys the egg when
            // it completes.
            yield return new WaitForEndOfFrame();
            transform.GetComponentInChildren<SpriteRenderer>().DOFade(0, 0.10f).OnComplete(() =>
            {
                Destroy(gameObject);
            });
        }
    }

}
