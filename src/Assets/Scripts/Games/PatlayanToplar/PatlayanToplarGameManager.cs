/*
 * Scene controller for the tile-popping game. SetSceneDm caps the frame rate at 30, loads the
 * game's data bundle and shows the difficulty panel. Choosing a difficulty calls OnDiffChanged,
 * which destroys the current board and instantiates the matching board prefab. During play, tiles
 * call UpdateScore and PlaySFX, and BoardManager calls GameOver, which turns the score into skill
 * coins and opens the score screen. DestroyGame drops the frame rate to 16.
 */
using App.EvneMex;
using Assets.Scripts.Common.Belnovio;
using Assets.Scripts.Games.Common;
using Assets.Scripts.Games.Common.Core;
using Assets.Scripts.Games.Common.GameScoreView;
using Assets.Scripts.Mdl.Reward;
using System;
using TMPro;
using UnityEngine;

namespace Assets.Scripts.Games.PatlayanToplar
{
    public class PatlayanToplarGameManager : AbstractGameScene
    {
        public enum PatlayanToplarSFX
        {
            BubblePop,
            GameStart
        }

        public static PatlayanToplarGameManager Instance;
        [HideInInspector]
        public int currentDiffIndex = -1;
        public int score;
        public TextMeshProUGUI scoreText;
        private BundleResDm dataBundle;
        public PatlayanToplarSettingsPanel settingsPanel;
        private GameObject currentLevel;
        private bool gameOver;
        private int skillCoinAdj;

        public override void SetSceneDm(SceneResDm sceneDm, ValnoVo starter)
        {
            Application.targetFrameRate = 30;
            Debug.Log("StarterFps: " + Application.targetFrameRate);
            base.SetSceneDm(sceneDm, starter);
            Instance = this;
            // This bundle must contain the three board prefabs loaded in OnDiffChanged.
            dataBundle = sceneDm.GetBundle("game_patlayantoplar_data");
            Debug.Log("oyun hazır...");

            settingsPanel.InitPanel(this);
            settingsPanel.Show(true);
        }

        public void UpdateScore(int updateAmount)
        {
            score += updateAmount;
            scoreText.text = score.ToString();
        }

        public override void Restart()
        {
            // About half the time the ad is shown first and receives the reload as its callback.
            // Otherwise the level reloads at once.
            Action callback = new Action(() => { ReloadLevel(); });
            if (RandomUtil.NextBool() == true)
            {
                Singleton<Assets.Scripts.Mdl.CaltaRex.CalvaRex>.Instance.ShowRewardOrInterstitalAd(callback);
                return;
            }
            callback();
        }



        public void PlaySFX(PatlayanToplarSFX name)
        {
            switch (name)
            {
                case PatlayanToplarSFX.BubblePop:
                    sfx.Play("collect_point_002_24874");
                    break;
                case PatlayanToplarSFX.GameStart:
                    sfx.Play("YeniOyun0");
                    break;
            }
        }

        public void ShowSettingsPanel()
        {
            settingsPanel.Show(true);
        }

        public void ReloadLevel()
        {
            OnDiffChanged(currentDiffIndex);
        }

        public void OnDiffChanged(int diffNo)
        {
            Debug.Log("diffNo = " + diffNo + " currentDifficulty" + currentDiffIndex);

            // The score is zeroed first, and UpdateScore(0) then refreshes the on-screen text.
            score = 0;
            UpdateScore(0);
            if (currentLevel != null)
            {
                Destroy(currentLevel);
            }
            // A value other than 1–3 still destroys the old board but creates none, leaves
            // currentDiffIndex unchanged, and still plays the start sound.
            switch (diffNo)
            {
                case 1:
                    currentDiffIndex = diffNo;
                    currentLevel = Instantiate(dataBundle.LoadAsset<GameObject>("BoardManagerEasy"));
                    break;
                case 2:
                    currentDiffIndex = diffNo;
                    currentLevel = Instantiate(dataBundle.LoadAsset<GameObject>("BoardManagerMedium"));
                    break;
                case 3:
                    currentDiffIndex = diffNo;
                    currentLevel = Instantiate(dataBundle.LoadAsset<GameObject>("BoardManagerHard"));
                    break;
            }
            PlaySFX(PatlayanToplarSFX.GameStart);
        }

        public void OpenSettingsPanel()
        {
            settingsPanel.Show(true);
        }

        public void GameOver(bool isWin)
        {
            GameScoreVM vm = RewardService.ins.CreateGameScoreVM();
            vm.isWin = isWin;
            vm.showNextStageBtn = isWin;
            vm.score = score;
            // The star count is fixed at 3 whatever the score.
            vm.starCount = 3;
            // Coins are the score divided by 200 times the difficulty, rounded up. For example,
            // 1000 points on difficulty 2 gives 1000/400 = 2.5, so 3 coins, and a score of 0 gives
            // 0.
            int amount = (int)Math.Ceiling((float)score / (200 * currentDiffIndex));
            rs.AddSkillCoin(amount);
            starter.ShowScoreScreen(vm);

            gameOver = true;
        }

        public override void DestroyGame()
        {
            base.DestroyGame();
            GameObject.Destroy(gameObject);
            // Returns to the lower frame rate once this game is torn down.
            Application.targetFrameRate = 16;
            Debug.Log("Destroy: " + gameObject + "/ FPS: " + Application.targetFrameRate);
        }
    }
}
