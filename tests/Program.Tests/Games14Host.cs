using System.Linq;
using Assets.Scripts.Games.Common;
using Assets.Scripts.Games.Common.GameScoreView;
using Assets.Scripts.Games.Okcu;
using Assets.Scripts.Games.PatlayanToplar;
using Assets.Scripts.Games.Pinpon;
using Assets.Scripts.Games.Saklambac;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

// The host's part for the archery, popping-balls, table-tennis and hide-and-seek games: their scenes and level prefabs
// as Unity would read them from the scene and bundle files (blank art), and the input and contacts the engine would
// deliver.
static class Games14Host
{
    static bool registered;

    public static void Register()
    {
        GameHost.Register();
        if (registered) return;
        registered = true;
        EngineHost.RegisterScene("Saklambac", () =>
        {
            Blank.SceneObject<ValnoVo>("GameStarter");
            var screen = Blank.SceneObject<SaklambacPlayScreen>("Saklambac");
            screen.cam.tag = "MainCamera";
            screen.zoomer.cam = screen.cam;
            screen.zoomer.mile_stone_left.transform.position = new Vector3(-10, 0);
            screen.zoomer.mile_stone_right.transform.position = new Vector3(10, 0);
            screen.zoomer.mile_stone_bottom.transform.position = new Vector3(0, -10);
            screen.zoomer.mile_stone_top.transform.position = new Vector3(0, 10);
            screen.timerView.clockIcon.gameObject.AddComponent<Animator>();
            screen.samplePartViewPrefab.redRenderer.gameObject.AddComponent<CanvasGroup>();
            screen.samplePartViewPrefab.coloredRenderer.gameObject.AddComponent<CanvasGroup>();
        });
        EngineHost.RegisterScene("PatlayanToplar", () =>
        {
            Blank.SceneObject<ValnoVo>("GameStarter");
            var game = Blank.SceneObject<PatlayanToplarGameManager>("PatlayanToplar");
            for (var i = 1; i <= 3; i++)
            {
                var button = new GameObject("diff_" + i);
                button.AddComponent<RectTransform>();
                button.AddComponent<Button>();
                button.transform.SetParent(game.settingsPanel.contentRect, false);
            }
        });
        EngineHost.RegisterScene("Pinpon", BuildPinpon);
        EngineHost.RegisterScene("Okcu", BuildOkcu);
        // The dart board: rings tagged by their points on a board that moves after each hit.
        AssetBundle.RegisterPrefab("game_okcu_data.dat", "DartBoardLevel", EngineHost.NewPrefab("DartBoardLevel", level =>
        {
            var board = new GameObject("DartBoard");
            board.transform.SetParent(level.transform, false);
            board.transform.position = new Vector3(5, 0);
            board.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
            board.AddComponent<DartBoard>();
            foreach (var ring in new[] { "50p", "20p", "10p", "Dart" })
                Trigger(ring, board.transform).tag = ring;
        }));
        // The balloons: a spawner that sends random balloons up from below the screen.
        AssetBundle.RegisterPrefab("game_okcu_data.dat", "BalloonsLevel", EngineHost.NewPrefab("BalloonsLevel", level =>
        {
            var balloon = EngineHost.NewPrefab("Balloon", b =>
            {
                b.tag = "Balloons";
                b.AddComponent<Rigidbody2D>();
                b.AddComponent<CircleCollider2D>().isTrigger = true;
            });
            level.AddComponent<Balloons>().balloonPrefabs = new[] { balloon };
        }));
        // The easy board: 6 columns of 5 balls in three colours, each ball 50 px at 100 px a unit.
        AssetBundle.RegisterPrefab("game_patlayantoplar_data.dat", "BoardManagerEasy", EngineHost.NewPrefab("BoardManagerEasy", board =>
        {
            var manager = board.AddComponent<BoardManager>();
            manager.xSize = 6;
            manager.ySize = 5;
            foreach (var color in new[] { Tile.TileColor.Red, Tile.TileColor.Green, Tile.TileColor.Yellow })
                manager.tilePrefabs.Add(EngineHost.NewPrefab("Ball" + color, ball =>
                {
                    ball.AddComponent<SpriteRenderer>().sprite = Sprite.Create(new Texture2D(50, 50), new Rect(0, 0, 50, 50), new Vector2(0.5f, 0.5f));
                    ball.AddComponent<CircleCollider2D>();
                    ball.AddComponent<Tile>().color = color;
                    Blank.Fill(ball.AddComponent<ExplodeEfect>());
                }));
            manager.tile = manager.tilePrefabs[0];
        }));
    }

    // A mouse click at a world point, pressed for one frame and released the next.
    public static void Click(Camera cam, Vector3 world) => GameHost.ClickAt(cam.WorldToScreenPoint(world));

    // The parts hidden on the picture, as the scene laid them out.
    public static SaklambacScreenPartView[] HiddenParts(SaklambacPlayScreen screen) =>
        screen.partsScreenHolder.GetComponentsInChildren<SaklambacScreenPartView>().Where(p => p.name != "copy").ToArray();

    // The popping-balls game from the map, its board of the easy level up (the first difficulty button).
    public static PatlayanToplarGameManager PlayBalls(out ValnoVo starter)
    {
        var game = StartGame<PatlayanToplarGameManager>("patlayanToplar", out starter, g => true);
        Assert.True(game.settingsPanel.IsOpen);
        EventSystem.SimulateClick(game.settingsPanel.contentRect.Find("diff_1").gameObject);
        EngineHost.RunFrames(2);
        return game;
    }

    public static bool HasPair(Tile tile) =>
        new[] { tile.left, tile.right, tile.above, tile.below }.Any(n => n != null && n.color == tile.color);

    // The table: the computer's racket on the right, the player's on the left, a wall on each side (walls and rackets
    // tell themselves apart by their TagManager), the ball waiting inactive on the table, and the bonus template.
    static void BuildPinpon()
    {
        StarterAndCamera();
        new GameObject("PingPongTable");
        new GameObject("ArkaPlanResmi").AddComponent<SpriteRenderer>();
        foreach (var (wall, y) in new[] { ("UST_DUVAR", 4.5f), ("ALT_DUVAR", -4.5f) })
            new GameObject("Kenar").transform.SetParent(Tagged(wall, (Tag)System.Enum.Parse(typeof(Tag), wall), new Vector3(0, y)).transform, false);
        Tagged("SAG_DUVAR", Tag.SAG_DUVAR, new Vector3(15, 0));
        Tagged("SOL_DUVAR", Tag.SOL_DUVAR, new Vector3(-15, 0));
        var section = new GameObject("playSection");
        var ball = Tagged("ball", Tag.Ball, Vector3.zero);
        ball.SetActive(false);
        var game = section.AddComponent<PinponGameManager>();
        game.ball = ball;
        game.textNotifierManager = GameHost.TextNotifier();
        game.Bonus = EngineHost.NewPrefab("Bonus", bonus =>
        {
            bonus.AddComponent<SpriteRenderer>();
            bonus.AddComponent<CircleCollider2D>().isTrigger = true;
            bonus.AddComponent<BonusController>();
        });
        Blank.Fill(game);
        var human = Racket<HumanRacket>("HumanRacket", Tag.SOL_RAKET, -13.5f, section);
        new GameObject("RaketUst").transform.SetParent(human.transform, false);
        new GameObject("RaketAlt").transform.SetParent(human.transform, false);
        var ai = Racket<AIRacket>("AIRacket", Tag.SAG_RAKET, 13.5f, section);
        ai.ball = ball;
        ai.defaultSpeed = 8;
        var control = ball.AddComponent<BallController>();
        control.game = section;
        control.solRaket = human;
        control.sagRaket = ai;
        Blank.Fill(control);
    }

    static GameObject Tagged(string name, Tag tag, Vector3 position)
    {
        var go = new GameObject(name);
        go.transform.position = position;
        go.AddComponent<TagManager>().myTag = tag;
        go.AddComponent<BoxCollider2D>().size = new Vector2(1, 3);
        go.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        return go;
    }

    static T Racket<T>(string name, Tag tag, float x, GameObject game) where T : Raket
    {
        var racket = Tagged(name, tag, new Vector3(x, 0)).AddComponent<T>();
        racket.game = game;
        return Blank.Fill(racket);
    }

    // The ball meets a racket, a wall or a bonus, as the physics engine reports it.
    public static void Hit(GameObject ball, string name)
    {
        var other = GameObject.Find(name).GetComponent<Collider2D>();
        if (other.isTrigger) Physics2D.SendTriggerEnter(ball.GetComponent<Collider2D>(), other);
        else Physics2D.SendCollisionEnter(ball.GetComponent<Collider2D>(), other);
        EngineHost.RunFrame();
    }

    // The table-tennis game from the map, after its countdown.
    public static PinponGameManager PlayPinpon(out ValnoVo starter) =>
        StartGame<PinponGameManager>("pinpon", out starter, g => !g.gameHasEnded);

    // A game without a level menu, from the map to its scene, once the shared bundle is in and the game is ready.
    static T StartGame<T>(string name, out ValnoVo starter, System.Func<T, bool> ready) where T : Component
    {
        Register();
        GameHost.StartAtMapMenu();
        starter = GameHost.StartGame(name, name);
        var game = GameHost.Find<T>();
        Assert.True(EngineHost.RunUntil(() => ready(game), 300));
        return game;
    }

    // The score the score window shows.
    public static string ShownScore(ValnoVo starter) =>
        starter.scorePanel.fieldsHolder.GetComponentsInChildren<GameScoreFieldLineGroup>().Single().valueField.text;

    // The game starter and the main camera, 10 units before the table.
    static void StarterAndCamera()
    {
        Blank.SceneObject<ValnoVo>("GameStarter");
        new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>().transform.position = new Vector3(0, 0, -10);
    }

    static GameObject Trigger(string name, Transform parent)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent, false);
        go.AddComponent<BoxCollider2D>().isTrigger = true;
        return go;
    }

    // The archery scene: the camera, the bow (its string, its rest point and the two marks that bound the pull) with
    // its arrow template, the field that takes arrows and balloons leaving the screen, and the manager.
    static void BuildOkcu()
    {
        StarterAndCamera();
        var arrowPrefab = EngineHost.NewPrefab("Arrow", go =>
        {
            go.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
            go.AddComponent<BoxCollider2D>().isTrigger = true;
            go.AddComponent<TrailRenderer>();
            new GameObject("ArrowStart").transform.SetParent(go.transform, false);
            go.transform.Find("ArrowStart").localPosition = new Vector3(-1, 0);
            var arrow = go.AddComponent<Arrow>();
            arrow.arrowSpeed = 10;
            arrow.blastEffect = EngineHost.NewPrefab("Blast", b => b.AddComponent<ParticleSystem>()).GetComponent<ParticleSystem>();
            arrow.floatingPointPrefab = EngineHost.NewPrefab("Points", p =>
            {
                p.AddComponent<TextMeshPro>();
                p.AddComponent<DestroyFloatingPoints>();
            });
        });
        var bow = new GameObject("Bow");
        foreach (var (part, x, y) in new[] { ("BowZeroTensionPos", 0f, 0f), ("BowStringTop", 0f, 1f), ("BowStringBottom", 0f, -1f), ("MaxPosArrow", -0.5f, -1f), ("MinPosArrow", 1f, 1f) })
        {
            var go = new GameObject(part);
            go.transform.SetParent(bow.transform, false);
            go.transform.localPosition = new Vector3(x, y);
            if (part.StartsWith("BowString")) go.AddComponent<LineRenderer>();
        }
        var bowView = bow.AddComponent<Bow>();
        typeof(Bow).GetField("arrowPrefab", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(bowView, arrowPrefab);
        Trigger("DestroyerField", null).AddComponent<DestroyerField>().transform.position = new Vector3(0, -20);
        var game = new GameObject("Okcu").AddComponent<OkcuGameManager>();
        game.bow = bowView;
        Blank.Fill(game).timerView.clockIcon.gameObject.AddComponent<Animator>();
    }

    // One shot: the mouse left of the bow turns it level, a press pulls the arrow back to the bow's mark and the
    // release shoots it.
    public static Arrow Shoot()
    {
        var bow = GameHost.Find<Bow>();
        var arrow = bow.currentArrow;
        Input.SetMouse(Camera.main.WorldToScreenPoint(bow.transform.position + new Vector3(-3, 0)));
        EngineHost.RunFrame();
        arrow.SendMessage("OnMouseDown");
        EngineHost.RunFrame();
        arrow.SendMessage("OnMouseUp");
        return arrow;
    }

    // The flying arrow meets a ring, a balloon or the field off the screen.
    public static void Meet(Arrow arrow, GameObject target)
    {
        Physics2D.SendTriggerEnter(arrow.GetComponent<Collider2D>(), target.GetComponent<Collider2D>());
        EngineHost.RunFrame();
    }
}
