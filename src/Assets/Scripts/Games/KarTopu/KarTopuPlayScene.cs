/*
 * Runs a tap-to-throw round. SetSceneDm stores a static instance, chooses mouse or touch input and
 * calls Restart, which hands the reset of score, hit count and the 25-ball stock to
 * CalvaRex.Instance.ShowRewardOrInterstitalAd as a callback. Update sends each new click, or each
 * new single touch, to OnTouchAction. OnTouchAction spends a ball, spawns one toward the world
 * point and asks every character whether it was hit. Characters report hits back through the
 * static instance via OnBallHit, which adds score and refills the stock. When the stock drops
 * below one, GameEndAction builds the score data and shows the score screen.
 */
using Assets.Scripts.Games.Common.Core;
using Assets.Scripts.Games.Common.GameScoreView;
using Assets.Scripts.Games.KarTopu.character;
using Assets.Scripts.Games.KarTopu.playObjects;
using Assets.Scripts.Games.EggCatching;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using Assets.Scripts.Mdl.CaltaRex;
using App.EvneMex;
using Assets.Scripts.Games.Common;

namespace Assets.Scripts.Games.KarTopu {
    public class KarTopuPlayScene : AbstractGameScene {
        public Camera cam;
        public KarTopuBallGenerator ballGenerator;
        public List<KarTopuCharacterView> characterList;
        /// <summary>
        /// Time.time of the last accepted throw; OnTouchAction ignores input that comes within 0.4
        /// seconds of it.
        /// </summary>
        public float lastClickTime;
        public EggCatchingSfx kpSfx;

        /// <summary>
        /// Set in SetSceneDm and cleared in RaiseOnCompletedOnDestroy; KarTopuCharacterView reaches
        /// the scene's sfx and OnBallHit through it.
        /// </summary>
        public static KarTopuPlayScene instance;
        public TextMeshProUGUI scoreLabel;

        public KartopuBallStockUI ballIndicator;


        public const int INITIAL_BALL_COUNT = 25;
        public bool isPlaying;
        int hitCount;
        int score;

        /// <summary>
        /// True when the platform reports no touch support; the mouse then drives input, and a
        /// crosshair replaces the hidden cursor.
        /// </summary>
        bool mousePresent;
        public SpriteRenderer crossIndicatorView;

        int restartCount = 0;

        public override void SetSceneDm(SceneResDm sceneDm, ValnoVo starter) {
            base.SetSceneDm(sceneDm, starter);

            restartCount = 0;

            Debug.Log("kartopu dm set ediliyor ... ");

            instance = this;
            this.kpSfx.InitSfx(this.sfx);
            this.mousePresent = !Input.touchSupported;
            if (!this.mousePresent) {
                this.crossIndicatorView.gameObject.SetActive(false);
            }
            Restart();
        }
        public override void Restart() {
            // The reset runs inside a callback handed to ShowRewardOrInterstitalAd, so nothing is
            // reset until that call invokes it.
            System.Action action = () => {
                base.Restart();
                this.hitCount = 0;
                this.score = 0;
                this.ballIndicator.InitStockUI(INITIAL_BALL_COUNT);
                this.scoreLabel.text = score.ToString();
                this.isPlaying = true;

                if (this.mousePresent) {
                    Cursor.visible = false;
                    this.crossIndicatorView.gameObject.SetActive(true);
                }

                restartCount++;
            };
            CalvaRex.Instance.ShowRewardOrInterstitalAd(action);
        }

        public void RestartBtnAction() {
            Restart();
        }

        public IEnumerator GameEndAction() {
            isPlaying = false;

            if (this.mousePresent) {
                Cursor.visible = true;
                this.crossIndicatorView.gameObject.SetActive(false);
            }

            // The 0.9 second wait is longer than the 0.4 second delay in CharacterHitAction, so a
            // hit by the last ball is already in hitCount when it is read below.
            yield return new WaitForSeconds(0.9f);

            Debug.Log("wa");

            // One skill coin per five hits, by integer division: 14 hits give 2.
            rs.AddSkillCoin(this.hitCount / 5);

            GameScoreVM endData = rs.CreateGameScoreVM();

            // A win needs at least 13 hits.
            if (this.hitCount > 12) {
                endData.isWin = true;
            }
            else {
                endData.isWin = false;
            }

            endData.score = this.score;
            // Stars scale so that 25 hits give 3. For example, 14 hits give 3*14/25 = 1.68, which
            // is clamped to 0..3 and truncated to 1 star; refilled balls can push hits past 25,
            // and the clamp holds those at 3.
            var finStarCount = 3 * this.hitCount / 25f;
            finStarCount = Mathf.Clamp(finStarCount, 0f, 3f);
            endData.starCount = (int)finStarCount;

            starter.ShowScoreScreen(endData);
        }
        void Update() {
            if (isPlaying) {
                // The mouse path fires on a button press; the touch path fires only when exactly
                // one finger is down and its touch has just begun.
                if (this.mousePresent && Input.GetMouseButtonDown(0)) {
                    this.OnTouchAction(Input.mousePosition);
                }
                else if (!this.mousePresent && Input.touchCount == 1) {
                    var touch = Input.touches[0];
                    if (touch.phase == TouchPhase.Began) {
                        this.OnTouchAction(touch.position);
                    }
                }
                // The crosshair follows the mouse every frame and keeps its own z, so its depth
                // does not change.
                if (mousePresent) {
                    var mp = Input.mousePosition;
                    var mpScene = cam.ScreenToWorldPoint(new Vector3(mp.x,mp.y, 0));
                    mpScene.z = crossIndicatorView.transform.position.z;
                    crossIndicatorView.transform.position = mpScene;
                }
            }
        }

        void OnTouchAction(Vector2 position) {
            if (!isPlaying) {
                return;
            }

            // Throws closer than 0.4 seconds apart are dropped before any ball is spent.
            if (Time.time - lastClickTime < 0.4f) {
                return;
            }

            ballIndicator.PopBall();
            lastClickTime = Time.time;
            kpSfx.Play("thud");
            var scenePoint = cam.ScreenToWorldPoint(new Vector3(position.x, position.y, -10f));
            var addedBall = ballGenerator.GenerateNewBall(position, scenePoint);
            // Each character that is Ready and lies under the point takes this ball as its
            // hitBall; the character counts the hit itself, 0.4 seconds later.
            for (int i = 0, count = characterList.Count; i < count; i++) {
                var currCharacter = characterList[i];
                if (currCharacter.CheckClickPoint(position, scenePoint)) {
                    currCharacter.hitBall = addedBall;
                }
            }


            // The round ends on the throw that spends the last ball; a hit still pending from that
            // throw is caught by GameEndAction's wait.
            if (ballIndicator.ballCount < 1) {
                StartCoroutine(GameEndAction());
            }
        }

        public void OnBallHit(KarTopuCharacterView target) {
            // hitCount rises even after the round has ended, so late hits still reach
            // GameEndAction. Score and refills count only while playing, and every third hit
            // returns one ball to the stock.
            hitCount++;
            if (isPlaying) {
                if (hitCount % 3 == 0) {
                    ballIndicator.PushBall();
                }

                score = score + 10;
                this.scoreLabel.text = score.ToString();
            }
            // The ball is destroyed only if it still exists and is active.
            if (target.hitBall && target.hitBall.gameObject.activeSelf) {
                Destroy(target.hitBall.gameObject);
            }
        }

        /// <summary>
        /// Clears the static instance and shows the cursor again when the scene is torn down.
        /// </summary>
        protected override void RaiseOnCompletedOnDestroy() {
            base.RaiseOnCompletedOnDestroy();
            instance = null;

            if (this.mousePresent) {
                Cursor.visible = true;
            }
        }
    }
}
