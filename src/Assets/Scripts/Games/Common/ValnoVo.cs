/*
 * Runs a game scene as its starter. SetSceneDm reads scene params, creates the effect player,
 * hands the scene data to the root IGameScene, may start background music, and begins loading a
 * shared bundle whose GameScoreWindow prefab is kept for later. ShowScoreScreen plays a win or
 * lose effect and, once that prefab has loaded, clones the window and initializes its panel with
 * this object as the starter. The panel's buttons then call Restart, NextSceneAction or ExitGame,
 * which go either to the game itself or, for LMS games, to scene commands fired through Facade.
 */
using System;
using Assets.Scripts.App.Comp.RallarexUI.RallarexWindows;
using Assets.Scripts.App.Comp.AlcUI.UILayout.DeskopLayout;
using Assets.Scripts.Games.Common.Core;
using Assets.Scripts.Games.Common.GameScoreView;
using UniRx;
using UnityEngine;
using App.Core;
using App.EvneMex;
using Assets.Scripts.Common.Extensions.GameObjectExt;
using App.Dm;
using App.EvneMex.ResDownloader;
using Assets.Scripts.App.Comp.SceneComp;
using Assets.Scripts.App.Commands;
using Assets.Scripts.Mdl.Media.Sound;
using Assets.Scripts.Mdl.Lms.Services;

namespace Assets.Scripts.Games.Common
{
    /// <summary>
    /// Ortak oyun listener scripti , post start prefab görselleri load etme gibi işlemleri yapıyor. 
    /// görselleri inspector üzerinden eşliyoruz 
    /// </summary>
    public class ValnoVo : MonoBehaviour, IScene , ISceneCompProvider
    {
        public CompManager compManagerRef;

        /// temp asset drag niti 
        [HideInInspector]
        public DSWindow scoreWindow;
        [HideInInspector]
        public GameScorePanelView scorePanel;

        public bool isLmsGame;
        private IGameScene gameRef;
        private BackgroundMusicPlayer musicPlayer;

        [HideInInspector]
        public PostBundleDownloader sharedBundle;
        private DSWindow prefabScoreWindow;

        public int diff { get; private set; }

        public ISceneCompManager compManager
        {
            get
            {
                return compManagerRef;
            }
        }

        void Awake ()
        {
        }

        void Start ()
        {
        }

        public void DestroyScene ()
        {
            // Destroys the game, then unsubscribes from the shared bundle and clears it.
            if ( gameRef != null) {
                gameRef.DestroyGame();
                gameRef = null;
            }
            if (sharedBundle) {
                sharedBundle.onReady -= OnSharedBundleReady;
                sharedBundle.Clear();
            }
            
        }

        public void SetSceneDm ( SceneResDm sceneDm)
        {
            Debug.Log("game starter init : " + sceneDm.name);
            // sceneParams is read directly here, so it must be non-null for this method.
            isLmsGame =   sceneDm.sceneParams.GetBoolValue("isLmsGame", false);
            
            var effectPlayer = gameObject.AddComponent<GmEffectPlayer>();
            effectPlayer.InitAsSingletion();


            // The scene root must implement IGameScene; it is given the scene data together with
            // this starter.
            gameRef = SceneMediator.ins.GetSceneRootObject<IGameScene>();
            gameRef.SetSceneDm( sceneDm , this);

            if (isLmsGame ){
                effectPlayer.Play("Cevap1", 1);
            }
            // Music plays only when the scene allows it (default true) and the saved cookie
            // setting has game music on; the volume defaults to 0.3 and is clamped to the 0..1
            // range, so 1.5 becomes 1.
            if ( sceneDm.sceneParams.GetBoolValue("playBgMusic", true) && RallarexCookies.ins.GetData<AppCookieDm>().gameBGMOn) {
                var bundle = sceneDm.GetBundleByTag("bg_music");
                float volume = sceneDm.sceneParams.GetFloatValue("bgMusicVolume", 0.3f);
                volume = Mathf.Clamp01(volume);
                musicPlayer = gameObject.AddComponentAsChild<BackgroundMusicPlayer>("bg_music_player");
                musicPlayer.volume = volume;
                musicPlayer.randomize = true;
                // InitPlayer runs only when the player's Start observable completes, so it runs
                // after the new component has started.
                musicPlayer.StartAsObservable().Subscribe(_ => { }, () => {
                    musicPlayer.InitPlayer(bundle);
                });
            }
            sharedBundle = PostBundleDownloader.CreateInstance("game_shared");
            sharedBundle.onReady += OnSharedBundleReady;
            sharedBundle.PrepareBundle();
        }
        private void OnSharedBundleReady()
        {
            // The handler removes itself so the prefab is loaded only once; until it runs,
            // prefabScoreWindow stays null and ShowScoreScreen plays only the effect.
            sharedBundle.onReady -= OnSharedBundleReady;
            Debug.Log("sharedAssets . hazır");

            prefabScoreWindow = sharedBundle.LoadAsset<GameObject>("GameScoreWindow").GetComponent<DSWindow>();
        }

        #region "interface"
        public void Restart()
        {
            if (GmEffectPlayer.ins ) {
                GmEffectPlayer.ins.PlayRandom( EffectNames.YeniOyun.ToString() , 1);
            }
            if (gameRef != null)
            {
                gameRef.Restart();
            }

        }

        public SceneResDm GetSceneResDm()
        {
            return null;
        }

        public void ShowScoreScreen(GameScoreVM vm)
        {

            if (vm.isWin)
            {
                GmEffectPlayer.ins.PlayRandom(EffectNames.Kazandin.ToString(), 1);
            }
            else
            {
                GmEffectPlayer.ins.PlayRandom(EffectNames.Kaybettin.ToString(), 1);
            }
            if (prefabScoreWindow)
            {
                scoreWindow = Instantiate(prefabScoreWindow, transform, false);
                scorePanel = scoreWindow.GetComponentInChildren<GameScorePanelView>();
                scorePanel.InitPanel(vm, gameRef, this);
            }
        }

        public void NextSceneAction()
        {
            // LMS games move on through a scene command; other games play their next stage when a
            // game is still referenced.
            if (isLmsGame)
            {
                Facade.ins.Fire<SceneCommand>(new SceneCommand
                {
                    action = SceneAction.LoadNextLmsScene
                });
            }
            else
            {
                if (gameRef != null)
                    gameRef.PlayNextStage();
            }
        }

        public void ExitGame()
        {
            gameRef.DestroyGame();
            gameRef = null;

            // LMS games return to the menu scene named in LmsDataService's tree data, and other
            // games go back to the map menu.
            if (isLmsGame )
            {
                LmsDataService dataService = LmsDataService.ins;

                Facade.ins.Fire<SceneCommand>(new SceneCommand
                {
                    action = SceneAction.LoadLmsMenu,
                    sceneKey =  dataService.treeDm.menuSceneName
                });
            }
            else
                Facade.ins.Fire<SceneCommand>(new SceneCommand
                {
                    action = SceneAction.BacktoMapMenu
                });
        }

        public void Resize(BgSizeModel sizeModel)
        {
            Debug.Log(sizeModel);
        }

        public GameObject GetGameObject()
        {
            return gameObject;
        }
        #endregion
    }
}
