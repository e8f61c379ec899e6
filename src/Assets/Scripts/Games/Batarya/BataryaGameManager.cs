/*
 * Runs a level of the ball-chain shooter. SetSceneDm finds a Ball, loads the asset bundle, picks
 * the first stage if none is current, locates the GameScene object and calls Restart, which
 * reloads the level either directly or through the ad call. LoadLevel clears every Ball and the
 * old level view, instantiates the level prefab under GameScene and keeps the BallStream's list.
 * Each exploded ball adds 100 points and an empty stream wins, while a ball reaching the end
 * loses. GameOver pauses the stream, rates a win by how far the chain got, and shows the score
 * screen.
 */
using System.Collections.Generic;
using App.EvneMex;
using App.Dm;
using Assets.Scripts.Common.Belnovio;
using Assets.Scripts.Games.Common;
using Assets.Scripts.Games.Common.Core;
using Assets.Scripts.Games.Common.GameScoreView;
using Assets.Scripts.Mdl.CaltaRex;
using Assets.Scripts.Mdl.Reward;
using TMPro;
using UnityEngine;

namespace Assets.Scripts.Games.Batarya
{
    public class BataryaGameManager : MultiStageBaseGameScene<BataryaGameDm, BataryaGameDm, BataryaGameStageDm>
    {
        /// <summary>
        /// Found by name in SetSceneDm; level views are parented under it.
        /// </summary>
        private GameObject gameScene;
        private GameObject currentLevelView;
        public bool GameStart;
        public bool GameEnd;
        /// <summary>
        /// Guards OnBallExploded and OnBallReachedEnd so GameOver runs only once per level;
        /// LoadLevel clears it.
        /// </summary>
        private bool gameOver;
        private int score;
        private Ball ball;
        public GameObject[] levels;
        /// <summary>
        /// The prefab that BallStream instantiates for every ball in the chain.
        /// </summary>
        public GameObject ballPrefab;
        public LinkedList<Ball> ballStream;
        public int level { get; private set; }
        public enum BataryaSFX
        {
            BallShoot,
            BallHit,
            BallExplosion
        }

        public TextMeshProUGUI scoreText;

        /// <summary>
        /// Set in SetSceneDm; BallStream and Batarya reach the manager through it.
        /// </summary>
        public static BataryaGameManager Instance;
        public BundleResDm dataBundle;

        public override void SetSceneDm(SceneResDm sceneDm, ValnoVo starter)
        {
            Application.targetFrameRate = 30;
            Debug.Log("StarterFps: " + Application.targetFrameRate);
            ball = FindObjectOfType<Ball>();
            base.SetSceneDm(sceneDm, starter);
            dataBundle = sceneDm.GetBundle("game_batarya_data");
            if (gameDm.currentLevel == null) {
                gameDm.currentLevel = gameDm.stageList[0];
            }
            Instance = this;
            gameScene = GameObject.Find("GameScene");
    
            Restart();
        }


        public void PlaySFX(BataryaSFX name) {
       
            // Maps each event to a clip name, passed to sfx with a second argument of 1.
            switch(name) {
                case BataryaSFX.BallShoot:
                    sfx.Play("Laser_01", 1f);
                    break;
                case BataryaSFX.BallHit:
                    sfx.Play("tone_039_25454", 1f);
                    break;
                case BataryaSFX.BallExplosion:
                    sfx.Play("collect_point_002_24874", 1f);
                    break;
                    
            }
            
        }


        public override void Restart()
        {
            var rank = new System.Action(delegate {
                base.Restart();
                LoadCurrentLevel();
            });
            // When RandomUtil.NextBool returns true, the restart action goes to
            // ShowRewardOrInterstitalAd instead of running here.
            if (RandomUtil.NextBool()) {
                Singleton<CalvaRex>.Instance.ShowRewardOrInterstitalAd(rank);
            }else{
                rank.Invoke();
            }
        }
        private void LoadCurrentLevel()
        {
            LoadLevel(gameDm.currentLevel.index);
        }
        
        public void OnBallExploded(Ball ball)
        {
            PlaySFX(BataryaSFX.BallExplosion);
            // Each ball adds 100 points, so a run of three adds 300.
            score += 100;

            // The win is checked on the stream count, so it triggers once the last ball has been
            // removed from the list.
            if (!gameOver && BallStream.Instance.stream.Count == 0)
            {
                GameOver(true);
            }

            scoreText.text = "" + score;
        }
        public void OnBallReachedEnd()
        {
            if (!gameOver)
            {
                GameOver(false);
                
            }
        }

        void LoadLevel(int levelIndex) {
            score = 0;
            scoreText.text = "" + score;
            // On a reload, every Ball in the scene is destroyed along with the old view.
            if (currentLevelView) {
                Ball[] ballList = FindObjectsOfType<Ball>();
                foreach (Ball iBall in ballList) {
                    Destroy(iBall.gameObject);
                }
                Destroy(currentLevelView);
            }


            // An out-of-range index returns after the clear above, leaving no level loaded.
            if (levelIndex < 0 || levelIndex > gameDm.stageList.Count - 1) {
                return;
            }
            // Asset names have no space here: index 0 loads "Level1".
            var levelObj = dataBundle.LoadAsset<GameObject>("Level" + (levelIndex + 1));
    
            gameDm.SetCurrLevel(levelIndex);
            currentLevelView = Instantiate(levelObj, gameScene.transform.position, Quaternion.identity);
            currentLevelView.transform.SetParent(gameScene.transform, false);
            // Needs a BallStream component in the loaded level.
            ballStream=currentLevelView.GetComponentInChildren<BallStream>().stream;
            gameOver = false;
        }

        private void GameOver(bool isWin) {
            // Stops the chain before the score screen appears, for wins and losses alike.
            BallStream.Instance.pauseMoving = true;
            GameScoreVM gameScore = RewardService.ins.CreateGameScoreVM();
            if(isWin) {
                    
                float streamRatio = BallStream.Instance.streamProgressRatio;
                // The reward grows with the level and with how little of the path the front ball
                // covered: ratio 0.4 on index 2 gives 2 * (int)(3 * 6) = 36 coins.
                int loot = 2*(int)(((gameDm.currentLevel.index+1) * (((1-streamRatio))*10)));

                // Stars round up from the unused share of the path: ratio 0.4 gives ceil(1.8) = 2,
                // and ratio 0 gives 3.
                int starCount = (int)System.Math.Ceiling(((((1-streamRatio))*3)));
                
                rs.AddSkillCoin(loot);
                gameScore.starCount = starCount;
                gameDm.OnCurrentModelCompleted(gameScore.starCount);
            }
    
            gameScore.isWin = isWin;
            gameScore.showNextStageBtn = isWin;
            gameScore.score = score;
            starter.ShowScoreScreen(gameScore);
            gameOver = true;
          
        }
        
        public override void DestroyGame()
        {
            base.DestroyGame();
           
            Destroy(gameObject);
            // Undoes the 30 fps cap set in SetSceneDm by dropping the target to 16.
            Application.targetFrameRate = 16;
            Debug.Log("Destroy: " + gameObject + "/ FPS: " + Application.targetFrameRate);
        }
    }
}
