/*
 * Drives one pop-up target. It starts hidden at (hideX, hideY), keeps its placed position as
 * showPosition, and after a random countdown shows either itself or, half the time, its
 * siblingView. ShowCharacter tweens it into view as Ready and schedules a hide 3.1 seconds later.
 * CheckClickPoint marks a Ready character under the throw point as Shooted; 0.4 seconds later it
 * plays the hit animation and reports to KarTopuPlayScene.instance. DelayedHide tweens it back out
 * and, when the tween completes, returns it to Hidden with a new countdown. Characters marked
 * isSiblingView never run their own countdown.
 */
using Assets.Scripts.Common.FlashToUnity;
using Assets.Scripts.Common.Belnovio;
using Assets.Scripts.Games.KarTopu.playObjects;
using Assets.Scripts.Mdl.Media.Sound;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Games.KarTopu.character {
    public class KarTopuCharacterView : MonoBehaviour {
        public F2UAnimator readyAnim;
        public F2UAnimator hitAnim;
        public float hideX, hideY;

        public Vector3 showPosition;
        public float showTimeout;

        public float hideTimeAfterShoot = 2f;
        /// <summary>
        /// Range in seconds for the next countdown after hiding; Awake restores 3..6 if the upper
        /// bound is zero.
        /// </summary>
        public Vector2 randomShowRange = new Vector2(3, 6);
        public KarTopuCharState charState;

        PolygonCollider2D polyCollider;
        Tweener hideAnim;
        public KartopuBallView hitBall;

        public KarTopuCharacterView siblingView;

        public bool isSiblingView;

        void Awake() {
            if (randomShowRange.y == 0f) {
                randomShowRange = new Vector2(3, 6);
            }
            this.readyAnim.gameObject.SetActive(false);
            this.hitAnim.gameObject.SetActive(false);
        }
        void Start() {
            showTimeout = Random.Range(1.2f, 5f);

            charState = KarTopuCharState.Hidden;
            // The position set in the scene becomes the show target, and the character then jumps
            // to the hide point.
            showPosition = this.transform.position;
            this.transform.position = new Vector3(hideX, hideY, 0f);
        }

        void Update() {
            if (!isSiblingView && charState == KarTopuCharState.Hidden) {
                if (showTimeout > 0) {
                    showTimeout -= Time.deltaTime;

                    if (showTimeout <= 0) {
                        // When the sibling is shown instead, this character stays Hidden, and its
                        // countdown restarts one second above the usual minimum: 4..6 for the
                        // default 3..6.
                        if (this.siblingView && RandomUtil.NextBool()) {
                            siblingView.ShowCharacter();
                            showTimeout = Random.Range(randomShowRange.x + 1f, randomShowRange.y);
                        }
                        else {
                            ShowCharacter();
                        }
                    }
                }
            }
        }


        public bool CheckClickPoint(Vector2 position, Vector3 destPos) {
            if (charState == KarTopuCharState.Ready) {
                // polyCollider is set only by ShowCharacter, which also sets Ready, so this test
                // runs only after a show.
                var isHit = polyCollider.OverlapPoint(destPos);

                if (isHit) {
                    charState = KarTopuCharState.Shooted;
                    StartCoroutine(CharacterHitAction());
                    return true;
                }
            }
            return false;
        }

        IEnumerator CharacterHitAction() {
            yield return new WaitForSeconds(0.4f);
            // If the hide tween is already running, the hit is dropped: no animation, sound or
            // score.
            if (hideAnim == null || !hideAnim.IsPlaying()) {
                readyAnim.gameObject.SetActive(false);
                this.hitAnim.GotoFrame(0);
                this.hitAnim.gameObject.SetActive(true);
                this.hitAnim.StartAnimation();

                string sfxName = "Splat02";
                if (RandomUtil.NextBool()) {
                    sfxName = "Splat03";
                }

                KarTopuPlayScene.instance.kpSfx.Play(sfxName);
                KarTopuPlayScene.instance.OnBallHit(this);
                StartCoroutine(DelayedHide(hideTimeAfterShoot));
            }
        }
        internal void ShowCharacter() {
            charState = KarTopuCharState.Ready;
            this.readyAnim.gameObject.SetActive(true);
            this.hitAnim.gameObject.SetActive(false);
            // The collider comes from the ready animation's renderer, so hit tests follow that
            // sprite's shape.
            polyCollider = this.readyAnim.targetRenderer.GetComponent<PolygonCollider2D>();
            this.transform.DOMove(showPosition, 1f);

            StartCoroutine(DelayedHide(3.1f));
        }

        IEnumerator DelayedHide(float timeoutVal) {
            yield return new WaitForSeconds(timeoutVal);
            var destPos = new Vector3(hideX, hideY, showPosition.z);
            // State returns to Hidden only when the tween completes, so no new countdown starts
            // while the character is moving.
            hideAnim = this.transform.DOMove(destPos, 0.8f).OnComplete(() => {
                showTimeout = Random.Range(randomShowRange.x, randomShowRange.y);
                this.hitAnim.gameObject.SetActive(false);
                this.readyAnim.gameObject.SetActive(false);
                this.charState = KarTopuCharState.Hidden;
            });
        }
    }
}
