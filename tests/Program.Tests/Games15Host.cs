using System.Linq;
using App.EvneMex;
using Assets.Scripts.Games.Common;
using Assets.Scripts.Games.Common.GameComps.GameTimers;
using Assets.Scripts.Games.Common.GameScoreView;
using Assets.Scripts.Games.Sapan;
using Assets.Scripts.Games.SearchPuzzle;
using Assets.Scripts.Games.SearchPuzzle.gameModel;
using Assets.Scripts.Games.SearchPuzzle.gameObjects;
using Assets.Scripts.Games.ZipZip;
using Assets.Scripts.Games.cumleKurma;
using Assets.Scripts.Games.cumleKurma.gameObjects;
using Cinemachine;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// The host's part for the slingshot, word search, bouncer and sentence games: their scenes and level prefabs as Unity
// would read them from the scene and bundle files (blank art), and the input the engine delivers to them.
static class Games15Host
{
    static bool sapanRegistered, zipZipRegistered, searchPuzzleRegistered, cumleKurmaRegistered;

    // A data file that a scene holds as a text asset, from src/Assets/Games.
    public static TextAsset GameText(params string[] path) =>
        new TextAsset(System.IO.File.ReadAllText(System.IO.Path.Combine(new[] { Application.dataPath, "Games" }.Concat(path).ToArray())));

    // Three difficulty buttons "diff_1".."diff_3" under a settings panel's content.
    static void DiffButtons(RectTransform content)
    {
        for (var i = 1; i <= 3; i++)
            new GameObject("diff_" + i).AddComponent<Button>().transform.SetParent(content, false);
    }

    // The slingshot scene (its manager with timer and progress bar, the ground) and its level prefabs: a slingshot
    // holding two balls, its fire point, ball rest point and bands, and two crates to the right.
    public static void RegisterSapan()
    {
        if (sapanRegistered) return;
        sapanRegistered = true;
        EngineHost.RegisterScene("Sapan", () =>
        {
            Blank.SceneObject<ValnoVo>("GameStarter");
            new GameObject("Ground").tag = "Ground";
            var manager = new GameObject("SapanGame").AddComponent<SapanGameManager>();
            manager.timerView = Timer();
            manager.coinProgressView = Blank.SceneObject<CoinProgressView>("coinProgress");
        });
        for (var i = 1; i <= 3; i++)
            AssetBundle.RegisterPrefab("game_sapan_data.dat", "Level" + i, EngineHost.NewPrefab("Level" + i, level =>
            {
                Child("pivot", level.transform, new Vector3(1, 1));
                var sapan = Child("Sapan", level.transform, new Vector3(3, 3));
                Child("SapanFirePoint", sapan.transform, new Vector3(0, 1));
                Child("DefaultPosCannonballToFire", sapan.transform, new Vector3(0, 1));
                Child("Sapan_left", sapan.transform, new Vector3(-0.3f, 1)).AddComponent<LineRenderer>();
                Child("Sapan_right", sapan.transform, new Vector3(0.3f, 1)).AddComponent<LineRenderer>();
                for (var b = 0; b < 2; b++)
                {
                    var ball = Child("Cannonball" + b, sapan.transform, new Vector3(-1 - b, -1));
                    ball.AddComponent<Rigidbody2D>();
                    ball.AddComponent<CircleCollider2D>();
                    ball.AddComponent<Cannonball>();
                }
                sapan.AddComponent<BoxCollider2D>();
                sapan.AddComponent<Sapan>();
                for (var c = 0; c < 2; c++)
                {
                    var crate = Child("Crate" + c, level.transform, new Vector3(12, 1 + c));
                    crate.AddComponent<Rigidbody2D>();
                    crate.AddComponent<BoxCollider2D>();
                    crate.AddComponent<Crate>();
                }
            }));
    }

    // The bouncer's scene (its manager with timer, star counter, health bar "1".."3", following camera and the star
    // copies that fly to the counter; the main camera) and its level prefabs: the ground, the character with its body,
    // enemy sensor and ground sensor, four coloured stars, an enemy and the big star.
    public static void RegisterZipZip()
    {
        if (zipZipRegistered) return;
        zipZipRegistered = true;
        EngineHost.RegisterScene("ZipZip", () =>
        {
            Blank.SceneObject<ValnoVo>("GameStarter");
            new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
            var manager = new GameObject("ZipZipGame").AddComponent<ZipZipGameManager>();
            manager.timer = Timer();
            manager.starsText = new GameObject("starsText").AddComponent<TextMeshProUGUI>();
            manager.followingCamera = new GameObject("followCam").AddComponent<CinemachineVirtualCamera>();
            manager.healthBar = new GameObject("healthBar");
            for (var i = 1; i <= 3; i++)
                Child(i.ToString(), manager.healthBar.transform, Vector3.zero);
            manager.blueS = EngineHost.NewPrefab("blueS", go => go.AddComponent<CircleCollider2D>());
            manager.greenS = EngineHost.NewPrefab("greenS", go => go.AddComponent<CircleCollider2D>());
        });
        for (var i = 1; i <= 3; i++)
            AssetBundle.RegisterPrefab("game_zipzip_data.dat", "Level " + i, EngineHost.NewPrefab("Level " + i, level =>
            {
                Child("ground", level.transform, new Vector3(0, -3)).AddComponent<BoxCollider2D>().tag = "ZipZipGround";
                var player = Child("player", level.transform, Vector3.zero);
                player.AddComponent<Rigidbody2D>();
                player.AddComponent<Animator>();
                player.AddComponent<CapsuleCollider2D>();
                Child("body", player.transform, Vector3.zero).AddComponent<CircleCollider2D>().gameObject.AddComponent<BodyController>();
                Child("hitBox", player.transform, Vector3.zero).AddComponent<CircleCollider2D>().gameObject.AddComponent<PlayerEnemyCollisionController>();
                Child("feet", player.transform, new Vector3(0, -0.5f)).AddComponent<BoxCollider2D>().gameObject.AddComponent<TriggerController>();
                var controller = player.AddComponent<PlayerController>();
                controller.onGroundSpeed = 2;
                controller.onAirSpeed = 1.5f;
                var types = new[] { Stars.StarType.Blue, Stars.StarType.Green, Stars.StarType.Orange, Stars.StarType.Yellow, Stars.StarType.Enemy, Stars.StarType.Big };
                for (var t = 0; t < types.Length; t++)
                {
                    var star = Child(types[t] + "Star" + t, level.transform, new Vector3(2 + t, 1));
                    star.AddComponent<CircleCollider2D>();
                    star.AddComponent<Stars>().type = types[t];
                }
            }));
    }

    // The word search scene: a canvas holding the play scene with its word lists (text assets per language), its grid
    // (cell template, selection bar), word list, settings panel with difficulty buttons, and an event system.
    public static void RegisterSearchPuzzle()
    {
        if (searchPuzzleRegistered) return;
        searchPuzzleRegistered = true;
        EngineHost.RegisterScene("SearchPuzzle", () =>
        {
            Blank.SceneObject<ValnoVo>("GameStarter");
            new GameObject("EventSystem").AddComponent<EventSystem>();
            var root = new GameObject("SearchPuzzle");
            root.AddComponent<RectTransform>();
            root.AddComponent<Canvas>().renderMode = RenderMode.ScreenSpaceOverlay;
            root.AddComponent<GraphicRaycaster>();
            var game = Blank.Fill(root.AddComponent<SearchPuzzlePlayScene>());
            foreach (var lang in new[] { "tr", "uz" })
                typeof(SearchPuzzleXmlParser).GetField("rawData_" + lang).SetValue(game.dataParser, GameText("SearchPuzzle", "words_" + lang + ".xml"));
            game.gridView.layoutGroup = game.gridView.gameObject.AddComponent<GridLayoutGroup>();
            game.gridView.rect = (RectTransform)game.gridView.transform;
            game.gridView.rect.sizeDelta = new Vector2(700, 700);
            game.listView.itemPrefab.label.gameObject.AddComponent<Shadow>();
            DiffButtons(game.settingsPanel.contentRect);
        });
    }

    // The sentence scene: the play scene with its sentence lists (text assets per language), the word row with its tile
    // template, the info panel, the next-question layer, timer and settings panel (category template with its label,
    // difficulty buttons).
    public static void RegisterCumleKurma()
    {
        if (cumleKurmaRegistered) return;
        cumleKurmaRegistered = true;
        EngineHost.RegisterScene("CumleKurma", () =>
        {
            Blank.SceneObject<ValnoVo>("GameStarter");
            var root = new GameObject("CumleKurma");
            root.AddComponent<RectTransform>().sizeDelta = new Vector2(1600, 900);
            var game = root.AddComponent<CumleKurmaPlayScene>();
            var row = new GameObject("words");
            row.AddComponent<RectTransform>();
            row.transform.SetParent(root.transform, false);
            game.wordContainer = row.AddComponent<CumleKurmaWordContainer>();
            game.wordContainer.gameRef = game;
            Blank.Fill(game.wordContainer);
            game.timerView = Timer();
            Blank.Fill(game);
            game.jsonData_tr = GameText("cumleKurma", "sentences_tr.json");
            game.jsonData_uz = GameText("cumleKurma", "sentences_uz.json");
            new GameObject("label").AddComponent<Text>().transform.SetParent(game.settingsPanel.mixCatBtn.transform, false);
            DiffButtons(game.settingsPanel.contentRect);
        });
    }

    // A tile pressed, dragged sideways by dx in small steps and let go.
    public static void DragTile(CumleKurmaWordView tile, float dx) =>
        EventSystem.SimulateDrag(tile.gameObject, Vector2.zero, new Vector2(dx, 0), 4 + (int)System.Math.Abs(dx) / 25);

    // The grid layout places the cells row by row, 100 units apart (the stand-in solves no layout).
    public static void LayOutGrid(SPGridView grid)
    {
        for (var r = 0; r < grid.cells.GetLength(0); r++)
            for (var c = 0; c < grid.cells.GetLength(1); c++)
            {
                var rect = (RectTransform)grid.cells[r, c].transform;
                rect.sizeDelta = new Vector2(100, 100);
                rect.anchoredPosition = new Vector2(c * 100, -r * 100);
            }
    }

    // A finger pressed on one cell and dragged over the letters to another, then lifted.
    public static void DragLetters(SPGridView grid, SpLetterEntity from, SpLetterEntity to)
    {
        var start = grid.cells[from.rowIndex, from.colIndex];
        var end = grid.cells[to.rowIndex, to.colIndex];
        EventSystem.SimulateDrag(start.gameObject, start.transform.position, end.transform.position, 4);
    }

    static GameBackwardTimerVertical Timer()
    {
        var timer = Blank.SceneObject<GameBackwardTimerVertical>("timer");
        timer.clockIcon.gameObject.AddComponent<Animator>();
        return timer;
    }

    // A trigger contact between a child of the character (body, hitBox, feet) and an object, as the physics reports it.
    public static void Touch(PlayerController player, string part, Component other) =>
        Physics2D.SendTriggerEnter(player.transform.Find(part).GetComponent<Collider2D>(), other.GetComponent<Collider2D>());

    static GameObject Child(string name, Transform parent, Vector3 localPosition)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent, false);
        go.transform.localPosition = localPosition;
        return go;
    }

    // A pull on the slingshot as the engine delivers mouse input over its collider: press, drag the loaded ball to a
    // point below and left of the fire point, release. Returns the ball that was fired.
    public static Cannonball Shoot(Sapan sapan)
    {
        var ball = sapan.GetComponentsInChildren<Cannonball>().First(c => !c.launched);
        var cam = SceneMediator.ins.sceneCompManager.GetFrontCamera();
        Input.SetMouse(cam.WorldToScreenPoint(sapan.sapanFiringPos.position + new Vector3(-1.5f, -0.5f)));
        sapan.SendMessage("OnMouseDown");
        sapan.SendMessage("OnMouseDrag");
        sapan.SendMessage("OnMouseUp");
        return ball;
    }

    // The ball strikes the given crates and comes to rest, as the physics would report it.
    public static void Strike(Cannonball ball, params Crate[] crates)
    {
        foreach (var crate in crates)
            Physics2D.SendCollisionEnter(ball.GetComponent<Collider2D>(), crate.GetComponent<Collider2D>());
        ball.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
    }
}
