using System.Linq;
using Assets.Scripts.Games.Common;
using Assets.Scripts.Games.FarkBulmaca;
using Assets.Scripts.Games.FarkBulmaca.PlayObjects;
using Assets.Scripts.Common.CommonComps.PrefabProvider;
using Assets.Scripts.Common.FlashToUnity;
using Assets.Scripts.Games.EggCatching;
using Assets.Scripts.Games.Hafiza;
using Assets.Scripts.Games.Hafiza.PlayObjests;
using Assets.Scripts.Games.HamHam;
using Assets.Scripts.Games.HamHam.gameModel;
using Assets.Scripts.Games.HamHam.Helpers;
using Assets.Scripts.Games.HamHam.hero;
using Assets.Scripts.Games.HamHam.playObjects;
using Assets.Scripts.Games.JigsawPuzzle;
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
        EngineHost.RegisterScene("Hafiza", BuildHafiza);
        EngineHost.RegisterScene("FarkBul", BuildFarkBul);
        EngineHost.RegisterScene("Jigsaw", BuildJigsaw);
        EngineHost.RegisterScene("HamHam", BuildHamHam);
    }

    // The card grid (1200x900) and the card template: its front and back faces on a wrapper that turns.
    static void BuildHafiza()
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

    // The sea: a camera over it, the hero (its three forms with their colliders, a body for the hit checker), the
    // fish templates the generator copies (each with its "renderer" child collider), the UI, the in-game level
    // window, the text notifier and the level XML the scene holds as a text asset.
    static void BuildHamHam()
    {
        Blank.SceneObject<ValnoVo>("GameStarter");
        var go = new GameObject("HamHam", typeof(RectTransform));
        var scene = go.AddComponent<HamHamPlayScene>();
        scene.levelXmlAsset = new TextAsset(System.IO.File.ReadAllText(System.IO.Path.Combine(Application.dataPath, "Games/HamHam/HamHamLevels.xml")));
        scene.cam = new GameObject("Main Camera").AddComponent<Camera>();
        (scene.cam.orthographic, scene.cam.orthographicSize) = (true, 5);
        scene.cam.transform.position = new Vector3(0, 0, -10);
        scene.hhSfx = new GameObject("sfx").AddComponent<EggCatchingSfx>();

        var hero = new GameObject("hero", typeof(Rigidbody2D));
        scene.hero = hero.AddComponent<HamHamHeroView>();
        hero.AddComponent<HamHamHeroHitChecker>();
        scene.inputFollower = hero.AddComponent<HamHamMouseFollower>();
        (scene.inputFollower.cam, scene.hero.stateList) = (scene.cam, new System.Collections.Generic.List<HamHamHeroState>());
        for (var i = 0; i < 3; i++)
        {
            var state = new GameObject("state" + i, typeof(BoxCollider2D));
            state.transform.SetParent(hero.transform, false);
            state.SetActive(false);
            var comp = state.AddComponent<HamHamHeroState>();
            (comp.normalAnim, comp.hitAnim) = (Clip(state, "normal"), Clip(state, "hit"));
            state.SetActive(i == 0);
            scene.hero.stateList.Add(comp);
        }

        scene.prefabProvider = new GameObject("prefabs").AddComponent<BasePrefabProvider>();
        scene.prefabProvider.prefabList = new[]
        {
            Fish("f2u_fish_0", SeaAnimalName.YellowFish, true), Fish("f2u_fish_3", SeaAnimalName.RedFish, true),
            Fish("f2u_fish_1", SeaAnimalName.PurpleFish, false), Fish("f2u_fish_2", SeaAnimalName.GreenFish, false),
            Fish("f2u_shark_clip", SeaAnimalName.Shark, false), Fish("f2u_sea_star", SeaAnimalName.SeaStar, false),
            Clip(null, "f2u_hero_bite_clip").gameObject
        };
        scene.fishGenerator = new GameObject("fishes").AddComponent<HamHamFishGenerator>();
        scene.fishGenerator.prefabProvider = scene.prefabProvider;
        scene.levelWinMed = GameHost.LevelSelectWindow();
        scene.notfiyManager = GameHost.TextNotifier();
        Blank.Fill(scene);
    }

    static GameObject Fish(string name, SeaAnimalName animal, bool prey) => EngineHost.NewPrefab(name, go =>
    {
        var clip = Clip(go);
        clip.targetRenderer.gameObject.AddComponent<BoxCollider2D>();
        var view = go.AddComponent<HamHamFishView>();
        (view.animalName, view.isPrey, view.animRef) = (animal, prey, clip);
        if (animal == SeaAnimalName.SeaStar) go.AddComponent<HamHamSeaStarView>().img = clip.targetRenderer;
    });

    // A clip of frames drawn on its "renderer" child.
    static F2UAnimator Clip(GameObject go)
    {
        var clip = go.AddComponent<F2UAnimator>();
        clip.targetRenderer = new GameObject("renderer").AddComponent<SpriteRenderer>();
        clip.targetRenderer.transform.SetParent(go.transform, false);
        (clip.onEndOfFrame, clip.onStartOfFrame) = (new UnityEngine.Events.UnityEvent(), new UnityEngine.Events.UnityEvent());
        return clip;
    }

    static F2UAnimator Clip(GameObject parent, string name)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent.transform, false);
        return Clip(go);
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

    static RectTransform Child(GameObject parent, string name)
    {
        var go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent.transform, false);
        return (RectTransform)go.transform;
    }

    // The app on its map, the game's level menu (its model parsed), then a level played in the game's scene.
    public static ValnoVo Play<T>(string game, int level, out T dm) where T : Assets.Scripts.Games.Common.GameModel.GameAbsDm
    {
        Register();
        GameHost.StartAtMapMenu();
        dm = GameHost.OpenLevelMenu<T>(game);
        return GameHost.PlayLevel(level, game, () => true);
    }

    public static void Click(Component c) => EventSystem.SimulateClick(c.gameObject);
}
