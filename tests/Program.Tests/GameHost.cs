using System.Linq;
using App.EvneMex;
using App.EvneMex.ResDownloader;
using Assets.Scripts.App.Commands;
using Assets.Scripts.App.Comp.RallarexUI.RallarexWindows;
using Assets.Scripts.Games.BallBalance;
using Assets.Scripts.Games.Common;
using Assets.Scripts.Games.Common.GameComps.GmTextNotifier;
using Assets.Scripts.Games.Common.GameMenu;
using Assets.Scripts.Games.Common.GameModel;
using Assets.Scripts.Games.Common.GameScoreView;
using Assets.Scripts.Games.Common.LevelSelectWindow;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;

// The host's part for the games: the level menu scene, the ball game's scene, its level prefabs and the shared
// score window, as Unity would read them from the scene and bundle files (blank art).
static class GameHost
{
    public const string Game = "ballBalance";
    static bool registered;

    public static void Register()
    {
        if (registered) return;
        registered = true;
        EngineHost.RegisterScene("GameLevelMenu", () =>
        {
            var menu = Blank.SceneObject<GameLevelMenuScene>("GameLevelMenu");
            new GameObject("lockIcon").transform.SetParent(menu.itemPrefab.lockLayer.transform, false);
        });
        EngineHost.RegisterScene("BallBalance", () =>
        {
            Blank.SceneObject<ValnoVo>("GameStarter");
            var game = new GameObject("BallBalance");
            var ball = new GameObject("Ball");
            ball.AddComponent<Rigidbody>();
            game.AddComponent<BallBalanceGameManager>().ball = ball.AddComponent<BallControl>();
            ball.transform.SetParent(game.transform, false);
            Blank.Fill(Blank.Fill(game.GetComponent<BallBalanceGameManager>()).ball);
        });
        for (var i = 1; i <= 5; i++)
            AssetBundle.RegisterPrefab("game_ball_balance_data.dat", "Level " + i, EngineHost.NewPrefab("Level " + i, level =>
            {
                var item = new GameObject("Red");
                item.AddComponent<Collider>();
                item.AddComponent<BallBalanceCollectables>();
                item.transform.SetParent(level.transform, false);
            }));
        AssetBundle.RegisterPrefab("game_shared.dat", "GameScoreWindow", EngineHost.NewPrefab("GameScoreWindow", window =>
        {
            Blank.Fill(window.AddComponent<DSWindow>());
            var panel = new GameObject("panel");
            panel.AddComponent<RectTransform>();
            panel.transform.SetParent(window.transform, false);
            var view = Blank.Fill(panel.AddComponent<GameScorePanelView>());
            view.headerView.gameObject.AddComponent<Animator>();
            view.skillCoinView.newCountLabel.gameObject.AddComponent<CanvasGroup>();
            view.infoCoinView.newCountLabel.gameObject.AddComponent<CanvasGroup>();
        }, rectTransform: true));
    }

    // The app restarts as a language change restarts it, and reaches its map menu.
    public static void StartAtMapMenu()
    {
        Register();
        TestApp.Start();
        Assert.True(NavApp.RunUntilScene("MapMenu"));
    }

    // From the map menu to the game's level menu, as a game button does.
    public static BallBalanceGameDm OpenLevelMenu() => OpenLevelMenu<BallBalanceGameDm>(Game);

    public static GameAbsDm OpenLevelMenu(string game) => OpenLevelMenu<GameAbsDm>(game);

    public static T OpenLevelMenu<T>(string game) where T : GameAbsDm
    {
        Facade.ins.Fire(new GameStartCommand { gameName = game });
        Assert.True(NavApp.RunUntilScene(game + "LevelMenu"));
        return (T)GameAbsDm.GetCurrent();
    }

    public static GameLevelMenuItemView MenuItem(int index) =>
        Object.FindObjectsOfType<GameLevelMenuItemView>().Single(v => v.model != null && v.model.model.index == index);

    // A click on the level in the menu, then the game scene with the level loaded.
    public static ValnoVo PlayLevel(int index, string game = Game, System.Func<bool> loaded = null)
    {
        EventSystem.SimulateClick(MenuItem(index).gameObject);
        Assert.True(NavApp.RunUntilScene(game));
        var starter = Find<ValnoVo>();
        loaded ??= () => Find<BallBalanceCollectables>() != null;
        Assert.True(EngineHost.RunUntil(() => starter.sharedBundle?.currState == PostBundleState.Ready && loaded(), 100));
        return starter;
    }

    // From the map menu to a game without a level menu: its scene comes up with the shared bundle ready.
    public static ValnoVo StartGame(string game, string sceneKey)
    {
        Facade.ins.Fire(new GameStartCommand { gameName = game });
        Assert.True(NavApp.RunUntilScene(sceneKey));
        var starter = Find<ValnoVo>();
        Assert.True(EngineHost.RunUntil(() => starter.sharedBundle?.currState == PostBundleState.Ready, 100));
        return starter;
    }

    // A mouse click at a screen point, pressed one frame and released the next.
    public static void ClickAt(Vector3 screen)
    {
        Input.SetMouse(screen, 0, true);
        EngineHost.RunFrame();
        Input.SetMouse(screen, 0, false);
        EngineHost.RunFrame();
    }

    public static T Find<T>() where T : Object => Object.FindObjectsOfType<T>().FirstOrDefault();

    // The ball rolls into the level's only pickup: the engine sends the trigger message to the ball.
    public static void CollectAll()
    {
        var ball = Find<BallControl>();
        foreach (var item in Object.FindObjectsOfType<BallBalanceCollectables>())
            ball.SendMessage("OnTriggerEnter", item.GetComponent<Collider>());
    }

    // The in-game level window of a game scene: the mediator with its window, page and item templates, built inactive
    // and then woken, as a scene object is.
    public static LevelSelectWinMed LevelSelectWindow()
    {
        var go = new GameObject("levelWinMed");
        go.SetActive(false);
        var med = Blank.Fill(go.AddComponent<LevelSelectWinMed>());
        var window = Blank.Fill(med.windowPrefab);
        Blank.Fill(window.itemPrefab);
        Blank.Fill(window.paginationView);
        new GameObject("lockIcon").transform.SetParent(window.itemPrefab.lockLayer.transform, false);
        go.SetActive(true);
        return med;
    }

    // A text notifier with its view template, as a game scene holds it (no view showing yet).
    public static GmTextNotifierManager TextNotifier()
    {
        var notifier = Blank.SceneObject<GmTextNotifierManager>("textNotifier");
        Object.DestroyImmediate(notifier.currView.gameObject);
        notifier.viewPrefab.gameObject.SetActive(false);
        return notifier;
    }
}
