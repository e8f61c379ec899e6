/*
 * Moves one sea creature across the camera view. StartMove places it on a randomly chosen left or
 * right bound at a random height. It gives the creature a horizontal speed toward the other side
 * and a Perlin-noise vertical wobble. Update runs only while the scene's isPlaying is true and
 * advances the creature each frame. When it leaves the bounds, StartMove respawns it, except that
 * a SeaStar is removed from the generator instead. Prey turn away when the hero is within the
 * level's fishRunRadius.
 */
using Assets.Scripts.Common.FlashToUnity;
using Assets.Scripts.Games.Common.GameModel;
using Assets.Scripts.Games.HamHam.gameModel;
using System;
using UnityEngine;

namespace Assets.Scripts.Games.HamHam.playObjects
{
    public class HamHamFishView : MonoBehaviour
    {
        public SeaAnimalName animalName;

        public int scoreGain;

        public int stateIndex;

        public Vector2 startPosition;

        public Vector3 speed;

        /// <summary>
        /// Stays false until StartMove runs, so Update moves nothing before then.
        /// </summary>
        bool allowMove = false;

        float velX = 0;
        float velY = 0;
        /// <summary>
        /// Constant vertical drift added to the noise every frame, chosen anew on each pass.
        /// </summary>
        float yOff;
        Vector3 wordSize;
        /// <summary>
        /// Movement bounds are the camera's top-right world corner plus wordOffset, mirrored about
        /// the origin for the minimums.
        /// </summary>
        float minWordX, maxWordX;
        float minWordY, maxWordY;
        float wordOffset = 2.5f;
        /// <summary>
        /// Absolute x scale taken in Awake. It sets the facing scale's magnitude and multiplies the
        /// horizontal speed.
        /// </summary>
        float initialScale = 1f;

        /// <summary>
        /// Static and incremented in Awake, so each newly created creature gets a higher sprite
        /// sorting order than those before it.
        /// </summary>
        static public int fishCounter = 0;
        public F2UAnimator animRef;

        public bool isPrey;
        public bool isPredator;

        void Awake()
        {//从代码配置过来的话 使用绝对值
            this.initialScale = Math.Abs(this.transform.localScale.x);

            if (!this.animRef)
            {
                this.animRef = base.GetComponent<F2UAnimator>();
            }

            this.animRef.targetRenderer.sortingOrder = fishCounter;

            fishCounter++;
        }

        public void StartMove()
        {
            // ViewportToWorldPoint(1,1,1) gives the world point at the view's top-right corner.
            // For example, an x of 8 plus the 2.5 offset puts the spawn line at x = ±10.5.
            wordSize = HamHamPlayScene.ins.cam.ViewportToWorldPoint(Vector3.one);
            var forceX = wordSize.x + wordOffset;
            var forceY = wordSize.y + wordOffset;
            var factX = Assets.Scripts.Common.Belnovio.RandomUtil.NextBool() ? 1f : -1f;
            forceX *= factX;
            var forceforceY = UnityEngine.Random.Range(forceY * -1, forceY);

            this.startPosition = new Vector2(forceX, forceforceY);

            base.transform.position = this.startPosition;

            velX = 1;
            velY = 1;

            // A creature spawned on the left moves right and one spawned on the right moves left.
            // For example, with initialScale 1 at x = -10.5, velX starts at 1.
            if (this.startPosition.x < 0)
            {
                velX = initialScale;
            }
            else
            {
                velX = initialScale * -1;
            }

            var ls = Vector3.one * initialScale;
            // The x scale is the negated movement sign at the initial magnitude. ChangeDirection
            // keeps this pairing by flipping both together.
            ls.x = velX * -1;
            this.transform.localScale = ls;
            yOff = UnityEngine.Random.Range(-1.1f, 1.1f);

            // velY is the amplitude applied to the centered noise in Update. velX gets a random
            // 0.5 to 1.5 multiplier on top of initialScale.
            velY = UnityEngine.Random.Range(1.5f, 2.5f);
            velX = UnityEngine.Random.Range(0.5f, 1.5f) * velX;

            this.speed = new Vector3(velX, velY, 0);
            maxWordX = wordSize.x + wordOffset;//右边缘
            minWordX = maxWordX * -1;

            maxWordY = wordSize.y + wordOffset;
            minWordY = maxWordY * -1;

            allowMove = true;
        }

        void ChangeDirection()
        {
            var ls = this.transform.localScale;
            ls.x *= -1;
            this.velX *= -1;
            this.transform.localScale = ls;
        }

        void Update()
        {
            if (!HamHamPlayScene.ins.isPlaying) return;

            if (allowMove)
            {
                var pos = transform.position;
                var dt = Time.deltaTime;
                float x = pos.x + (dt * velX);
                // Noise is sampled at the new x, so the wobble follows horizontal position rather
                // than time. For example, noise 0.7 with velY 2 and yOff 0.3 gives (0.2 × 2) + 0.3
                // = 0.7 units per second upward.
                float y = Mathf.PerlinNoise(x, 1);
                y = (y - 0.5f) * velY;
                y += yOff;
                y = pos.y + (dt * y);
                pos.z = 0;
                pos.x = x; pos.y = y;
                transform.position = pos;

                if (pos.x < minWordX || pos.x > maxWordX || pos.y < minWordY || pos.y > maxWordY)
                {
                    if (this.animalName == SeaAnimalName.SeaStar)
                    {
                        HamHamPlayScene.ins.fishGenerator.RemoveFish(this);
                    }
                    else
                    {
                        this.StartMove();
                    }
                }
                else
                {
                    if (this.isPrey)
                    {
                        Vector3 dis = (HamHamPlayScene.ins.hero.transform.position - pos);
                        dis.z = 0;
                        if (dis.magnitude < GameBaseDm<HamHamDm, HamHamStageDm>.currentDm.currentLevel.fishRunRadius)
                        {
                            // Turns only when heading toward the hero: moving left with the hero
                            // on the left, or moving right with the hero on the right. Prey
                            // already moving away keep going.
                            if (velX < 0 && dis.x < 0 || velX > 0 && dis.x > 0)
                            {
                                this.ChangeDirection();
                            }
                        }
                    }
                }
            }
        }

    }
}
