/*
 * Controls a ping-pong match against an AI racket. SetSceneDm sets a 30 fps target and calls
 * StartGame. StartGame recentres the ball, resets both rackets' scores and the AI speed, and
 * queues a 3-2-1-start countdown with sounds. When the countdown queue finishes, play begins: the
 * ball activates and bonus spawning starts. Update speeds up the ball and AI racket over time.
 * EndGame stops the ball, cancels spawning, clears bonuses and builds the score screen with stars
 * and skill coins. The rackets read gameHasEnded to decide whether to move.
 */
using App.EvneMex;
using App.Dm;
using Assets.Scripts.Common.Belnovio;
using Assets.Scripts.Games.Common;
using Assets.Scripts.Games.Common.Core;
using Assets.Scripts.Games.Common.GameComps.GameTimers;
using Assets.Scripts.Games.Common.GameComps.GmTextNotifier;
using Assets.Scripts.Games.Common.GameScoreView;
using Assets.Scripts.Mdl.Reward;
using System;
using TMPro;
using UnityEngine;

namespace Assets.Scripts.Games.Pinpon
{
    public class PinponGameManager : AbstractGameScene, IGameTimerListener
    {
        public enum PinponSFX
        {
            HumanRacketHit,
            AIRacketHit,
            WallHit,
            BonusActivated
        }

        public TextMeshProUGUI Info;
        public GameObject ball;
        private AIRacket aiRacket;
        private HumanRacket humanRacket;
        GameObject pinponTable;
        public GameObject Bonus;
        public static PinponGameManager Instance;
        /// <summary>
        /// Stays true until the countdown ends, and gates both this Update and every racket's
        /// FixedUpdate.
        /// </summary>
        public bool gameHasEnded = true;
        /// <summary>
        /// Half-extents of the area where bonuses may appear.
        /// </summary>
        private int Xsınır = 7; //sınırlar
        private int Ysınır = 3;
        /// <summary>
        /// Time left until the next speed-up: the first comes after 35 s (40 down to 5) and each
        /// later one after 15 s (20 down to 5). StartGame does not reset it, so it carries over
        /// into later matches.
        /// </summary>
        private float timeLeft = 40f; //20 sn de bir hız
        public GmTextNotifierManager textNotifierManager;

        public override void SetSceneDm(SceneResDm sceneDm, ValnoVo starter)
        {
            Instance = this;
            Application.targetFrameRate = 30;
            Debug.Log("StarterFps: " + Application.targetFrameRate);
            base.SetSceneDm(sceneDm, starter);
            Debug.Log("oyun hazır...");

            StartGame();
        }


        /// <summary>
        /// The timer callbacks do nothing; pacing comes from Update.
        /// </summary>
        public void OnTimeOut()
        {
        }

        public void Tick(float time)
        {
        }

        public override void Restart()
        {
            // About half the time an ad is shown first with the restart as its callback; otherwise
            // the match restarts at once.
            Action callback = new Action(() => { StartGame(); });
            if (RandomUtil.NextBool() == true)
            {
                Singleton<Assets.Scripts.Mdl.CaltaRex.CalvaRex>.Instance.ShowRewardOrInterstitalAd(callback);
                return;
            }
            callback();
        }




        public void PlaySFX(PinponSFX name)
        {
            switch (name)
            {
                case PinponSFX.HumanRacketHit:
                    sfx.Play("tone_038_25453");
                    break;
                case PinponSFX.AIRacketHit:
                    sfx.Play("tone_035_25450");
                    break;
                case PinponSFX.WallHit:
                    sfx.Play("tone_021_25436");
                    break;
                case PinponSFX.BonusActivated:
                    sfx.Play("positive_action_tone_002_25061");
                    break;
            }
        }


        public void StartGame()
        {
            // The scene must contain objects named PingPongTable, AIRacket and HumanRacket
            // carrying the matching components.
            pinponTable = GameObject.Find("PingPongTable");

            ball.transform.position = pinponTable.transform.position;
            ball.GetComponent<BallController>().SpeedReset();

            aiRacket = GameObject.Find("AIRacket").GetComponent<AIRacket>();
            humanRacket = GameObject.Find("HumanRacket").GetComponent<HumanRacket>();

            aiRacket.ScoreReset();
            aiRacket.SpeedReset();
            humanRacket.ScoreReset();


            sfx.Play("collect_point_003_24875");
            // The popups are shown in order, each for the given number of seconds. The first tick
            // sound plays immediately and the later ones play when their popup starts.
            textNotifierManager.AddPopupText("3", 1f);
            textNotifierManager.AddPopupText("2", 1f).onStart = () =>
            {
                sfx.Play("collect_point_003_24875");
            };
            textNotifierManager.AddPopupText("1", 1f).onStart = () =>
            {
                sfx.Play("collect_point_003_24875");
            };
            textNotifierManager.AddPopupText(LangDm.TLcl("start", "BAŞLA").ToUpperInvariant(), 1.2f).onStart = () =>
            {
                sfx.Play("collect_point_004_24876");
            };
            // Assigning the handler replaces any earlier one rather than adding to it.
            textNotifierManager.onQueueCompleted = () =>
             {
                 gameHasEnded = false;
                 ball.SetActive(true);
                 // The method is invoked by its name string, first after 8 s and then every 20 s.
                 InvokeRepeating("InsantiateBonus", 8.0f, 20.0f);
             };
        }

        public void Update()
        {
            if (gameHasEnded == true)
            {
                return;
            }
            timeLeft -= Time.deltaTime;

            // Speed-ups happen only while the ball speed is below 20. For example, a speed of 18
            // becomes 20, and after that only the countdown keeps running.
            if (timeLeft < 5 && (ball.GetComponent<BallController>().BallSpeed) < 20)
            {
                ball.GetComponent<BallController>().BallSpeed += 2;
                aiRacket.moveSpeed += 2;

                timeLeft = 20;
            }

        }

        public void InsantiateBonus()
        {
            // The integer Random.Range excludes its upper bound, so this yields 1 or 2: a
            // one-in-two chance of a bonus on each call.
            if (UnityEngine.Random.Range(1, 3) == 2)
            {
                int x = UnityEngine.Random.Range(Xsınır, -Xsınır); //bonusun rastgele x,y koordinatlarında oluşmasını sağlar.
                int y = UnityEngine.Random.Range(Ysınır, -Ysınır);

                Vector3 bonus_spawn_point = new Vector3(x, y, 0); //bonusun spawnlanacağı nokta
                Instantiate(Bonus, bonus_spawn_point, Quaternion.identity); //bonus spawnlanır
            }
        }


        public void EndGame(bool isWin)
        {
            // After this check gameHasEnded is true in every case, which stops Update and racket
            // movement.
            if (gameHasEnded == false)
            {
                gameHasEnded = true;
            }
            ball.SetActive(false);
            CancelInvoke("InsantiateBonus"); //bonusors özelliği engellenir.

            foreach (var bonusController in GameObject.FindObjectsOfType<BonusController>())
            {
                Destroy(bonusController.gameObject);
            }



            GameScoreVM vm = rs.CreateGameScoreVM();
            vm.isWin = isWin;
            vm.showNextStageBtn = false;
            // The score comes from the HumanRacket found in the scene.
            vm.score = GameObject.FindObjectOfType<HumanRacket>().Score;

            // Stars and coins are awarded only on a win. For example, 750 points gives 2 stars and
            // 7 coins.
            if (isWin == true)
            {
                if (vm.score < 500)
                {
                    vm.starCount = 1;

                }
                else if (vm.score < 1000)
                {
                    vm.starCount = 2;
                }
                else
                {
                    vm.starCount = 3;
                }

                int amount = 0;
                // Integer division drops the remainder, so 199 points gives 1 coin.
                amount = (int)vm.score / 100;
                rs.AddSkillCoin(amount);
            }

            starter.ShowScoreScreen(vm);
        }

        public override void DestroyGame()
        {
            base.DestroyGame();
            GameObject.Destroy(gameObject);
            // Returns to the lower frame rate once the game is torn down.
            Application.targetFrameRate = 16;
            Debug.Log("Destroy: " + gameObject + "/ FPS: " + Application.targetFrameRate);
        }
    }
}
