using System.Linq;
using Assets.Scripts.Games.Common;
using Assets.Scripts.Games.FarkBulmaca;
using Assets.Scripts.Games.FarkBulmaca.PlayObjects;
using Assets.Scripts.Games.Hafiza;
using Assets.Scripts.Games.JigsawPuzzle;
using Assets.Scripts.Games.Hafiza.PlayObjests;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

// The host's part for the picture games (memory cards, spot the difference, jigsaw, fish): their game scenes as
// Unity would read them from the scene files, with blank art.
static class Games12Host
{
    static bool registered;

    public static void Register()
    {
        if (registered) return;
        registered = true;
        EngineHost.RegisterScene("Hafiza", () =>
        {
            Blank.SceneObject<ValnoVo>("GameStarter");
            var scene = Blank.SceneObject<HafizaPlayScene>("HafizaPlayScene");
            ((RectTransform)scene.cardsHolder.transform).sizeDelta = new Vector2(1200, 900);
            Object.DestroyImmediate(scene.cardViewPrefab.gameObject);
            var card = new GameObject("card", typeof(RectTransform), typeof(Button), typeof(CanvasGroup));
            ((RectTransform)card.transform).sizeDelta = new Vector2(200, 250);
            card.transform.SetParent(scene.transform, false);
            scene.cardViewPrefab = card.AddComponent<HafizaCardView>();
            scene.cardViewPrefab.wrapperRect = Child(card, "wrapper");
            scene.cardViewPrefab.image = Child(scene.cardViewPrefab.wrapperRect.gameObject, "front").gameObject.AddComponent<Image>();
            scene.cardViewPrefab.backImage = Child(scene.cardViewPrefab.wrapperRect.gameObject, "back").gameObject.AddComponent<Image>();
        });
        EngineHost.RegisterScene("FarkBul", BuildFarkBul);
        EngineHost.RegisterScene("Jigsaw", BuildJigsaw);
    }

    // The two pictures side by side, each in its own viewport with its zoomer (centres at x 400 and 1200, y 450; 600x700),
    // the zoomer's tap event wired to its picture as the inspector wires it; a screen-space canvas, so no camera.
    static void BuildFarkBul()
    {
        Blank.SceneObject<ValnoVo>("GameStarter");
        var go = new GameObject("FarkBul", typeof(RectTransform));
        var scene = go.AddComponent<FarkBulPlayScene>();
        scene.leftImg = Picture(go, 0, 400);
        scene.rightImg = Picture(go, 1, 1200);
        ((FarkBulMagnetView)scene.leftImg.zoomer).siblingView = (FarkBulMagnetView)scene.rightImg.zoomer;
        ((FarkBulMagnetView)scene.rightImg.zoomer).siblingView = (FarkBulMagnetView)scene.leftImg.zoomer;
        Blank.Fill(scene);
        scene.circleSignPrefab.gameObject.AddComponent<Image>();
        scene.timerView.clockIcon.gameObject.AddComponent<Animator>();
        scene.timerView.startSecond = 60;
    }

    // The board (800x600, the picture's size) in a full-screen viewport with its zoomer; pieces are anchored at the
    // board's lower-left corner.
    static void BuildJigsaw()
    {
        Blank.SceneObject<ValnoVo>("GameStarter");
        var go = new GameObject("Jigsaw", typeof(RectTransform));
        var scene = go.AddComponent<JigsawPlayScene>();
        var viewport = Child(go, "viewport");
        (viewport.sizeDelta, viewport.anchoredPosition) = (new Vector2(1600, 900), new Vector2(800, 450));
        scene.grid = Child(viewport.gameObject, "grid");
        scene.grid.sizeDelta = new Vector2(800, 600);
        scene.magnetView = viewport.gameObject.AddComponent<JigsawMagnetView>();
        (scene.magnetView.scrollRect, scene.magnetView.scrollContent) = (viewport, scene.grid);
        var cell = Child(scene.grid.gameObject, "cell");
        (cell.anchorMin, cell.anchorMax, cell.pivot) = (Vector2.zero, Vector2.zero, Vector2.zero);
        scene.cellPrefab = cell.gameObject.AddComponent<JigsawCellView>();
        (scene.cellPrefab.rectTr, scene.cellPrefab.cg) = (cell, cell.gameObject.AddComponent<CanvasGroup>());
        scene.cellPrefab.buttonRef = cell.gameObject.AddComponent<Button>();
        Blank.Fill(scene.cellPrefab);
        Blank.Fill(scene).viewList = null; // a two-dimensional array is not serialized
    }

    static FBImageView Picture(GameObject scene, int order, float x)
    {
        var viewport = Child(scene, "viewport" + order);
        viewport.sizeDelta = new Vector2(600, 700);
        viewport.anchoredPosition = new Vector2(x, 450);
        var content = Child(viewport.gameObject, "picture" + order);
        content.sizeDelta = viewport.sizeDelta;
        content.gameObject.AddComponent<Image>();
        var view = content.gameObject.AddComponent<FBImageView>();
        view.orderIndex = order;
        view.partsHolder = Child(content.gameObject, "parts");
        view.partsHolder.anchorMin = Vector2.zero;
        (view.partsHolder.anchorMax, view.partsHolder.sizeDelta) = (Vector2.one, Vector2.zero);
        var zoomer = viewport.gameObject.AddComponent<FarkBulMagnetView>();
        (zoomer.scrollRect, zoomer.scrollContent, zoomer.onTap) = (viewport, content, new Assets.Scripts.Common.Events.CommonUnityEvents.Vector2Event());
        zoomer.onTap.AddListener(view.OnZoomerTab);
        view.zoomer = zoomer;
        return view;
    }

    // A mouse click at a screen point, pressed one frame and released the next.
    public static void ClickAt(Vector2 point)
    {
        Input.SetMouse(point, 0, true);
        EngineHost.RunFrame();
        Input.SetMouse(point, 0, false);
        EngineHost.RunFrame();
    }

    static RectTransform Child(GameObject parent, string name)
    {
        var go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent.transform, false);
        return (RectTransform)go.transform;
    }

    public static T Find<T>() where T : Object => GameHost.Find<T>();

    // The app on its map, the game's level menu (its model parsed), then a level played in the game's scene.
    public static ValnoVo Play<T>(string game, int level, out T dm) where T : Assets.Scripts.Games.Common.GameModel.GameAbsDm
    {
        Register();
        GameHost.StartAtMapMenu();
        dm = GameHost.OpenLevelMenu<T>(game);
        return PlayLevel(level, game);
    }

    // A click on the level in the menu, then the game scene with its starter and score window bundle ready.
    public static ValnoVo PlayLevel(int index, string sceneKey)
    {
        EventSystem.SimulateClick(GameHost.MenuItem(index).gameObject);
        Assert.True(NavApp.RunUntilScene(sceneKey));
        var starter = Find<ValnoVo>();
        Assert.True(EngineHost.RunUntil(() => starter.sharedBundle?.currState == App.EvneMex.ResDownloader.PostBundleState.Ready, 100),
            TestApp.Log.LastOrDefault(l => l.Contains("Exception")));
        return starter;
    }

    public static void Click(Component c) => EventSystem.SimulateClick(c.gameObject);
}
