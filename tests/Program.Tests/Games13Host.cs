using System.Linq;
using Assets.Scripts.Games.Common;
using System.Collections.Generic;
using Assets.Scripts.Games.KarTopu;
using Assets.Scripts.Games.KareYapboz;
using Assets.Scripts.Games.KediFare;
using Assets.Scripts.Games.Labirent;
using Assets.Scripts.Games.Labirent.PlayObjects;
using Assets.Scripts.Games.NoktaBirlestirme;
using Assets.Scripts.Games.KarTopu.character;
using Assets.Scripts.Games.KarTopu.playObjects;
using UnityEngine;
using Xunit;

// The host's part for the games KarTopu, KareYapboz, KediFare, Labirent and NoktaBirlestirme: their scenes and
// level prefabs as Unity would read them from the scene and bundle files (blank art), and the input the engine
// would deliver.
static class Games13Host
{
    static bool registered;

    public static void Register()
    {
        if (registered) return;
        registered = true;
        EngineHost.RegisterScene("KarTopu", () =>
        {
            Blank.SceneObject<ValnoVo>("GameStarter");
            var game = new GameObject("KarTopu");
            game.SetActive(false);
            var scene = Blank.Fill(game.AddComponent<KarTopuPlayScene>());
            scene.ballGenerator.ballPrefab = Blank.Fill(new GameObject("ball").AddComponent<KartopuBallView>());
            foreach (var sound in new[] { "thud", "Splat02", "Splat03" })
                scene.kpSfx.clipList.Add(AudioClip.Create(sound, 4410, 1, 44100, false));
            scene.ballGenerator.ballPrefab.transform.SetParent(scene.ballGenerator.transform, false);
            for (var i = 0; i < 3; i++)
            {
                var character = new GameObject("char" + i);
                character.transform.SetParent(game.transform, false);
                character.transform.position = new Vector3(-3 + 3 * i, 0, 0);
                var view = Blank.Fill(character.AddComponent<KarTopuCharacterView>());
                view.hideY = -10;
                Object.DestroyImmediate(view.siblingView.gameObject);
                view.readyAnim.targetRenderer.gameObject.AddComponent<PolygonCollider2D>().points =
                    new[] { new Vector2(-1, -1), new Vector2(1, -1), new Vector2(1, 1), new Vector2(-1, 1) };
                scene.characterList.Add(view);
            }
            game.SetActive(true);
        });
        EngineHost.RegisterScene("KareYapboz", () =>
        {
            Blank.SceneObject<ValnoVo>("GameStarter");
            var board = Blank.SceneObject<KareYapbozPlayScene>("KareYapboz").boardView;
            ((RectTransform)board.transform).sizeDelta = new Vector2(600, 600);
            Object.DestroyImmediate(board.blockPrefab.rectTr.gameObject);
            board.blockPrefab.rectTr = (RectTransform)board.blockPrefab.transform;
            Object.DestroyImmediate(board.playScene.gameObject);
        });
        EngineHost.RegisterScene("KediFare", () =>
        {
            Blank.SceneObject<ValnoVo>("GameStarter");
            var manager = Blank.SceneObject<KediFareGameManager>("KediFare");
            Object.DestroyImmediate(manager.player.gameObject);
        });
        EngineHost.RegisterScene("NoktaBirlestirme", () =>
        {
            Blank.SceneObject<ValnoVo>("GameStarter");
            var scene = Blank.SceneObject<NoktaBirlestirmePlayScene>("NoktaBirlestirme");
            ((RectTransform)scene.transform).sizeDelta = new Vector2(1600, 900);
            scene.timerView.clockIcon.gameObject.AddComponent<Animator>();
            scene.particleLayer.prefabs = new[] { "firework", "wrong" }.Select(n => EngineHost.NewPrefab(n, go => go.AddComponent<ParticleSystem>())).ToArray();
            var drawer = scene.drawer;
            ((RectTransform)drawer.transform).sizeDelta = new Vector2(800, 600);
            drawer.backImage.gameObject.AddComponent<CanvasGroup>();
            var holder = new GameObject("partsHolder", typeof(RectTransform));
            holder.transform.SetParent(drawer.transform, false);
            new GameObject("sign", typeof(RectTransform), typeof(CanvasGroup), typeof(UnityEngine.UI.Image), typeof(NBPointerSignView)).transform.SetParent(holder.transform, false);
            var pin = new GameObject("pin", typeof(RectTransform), typeof(CanvasGroup)).AddComponent<NBPointView>();
            pin.transform.SetParent(holder.transform, false);
            drawer.pointViewPrefab = Blank.Fill(pin);
        });
        EngineHost.RegisterScene("Labirent", () =>
        {
            Blank.SceneObject<ValnoVo>("GameStarter");
            var root = new GameObject("Labirent");
            root.SetActive(false);
            var scene = Blank.Fill(root.AddComponent<LabirentGameScene>());
            scene.timerView.clockIcon.gameObject.AddComponent<Animator>();
            var skip = new GameObject("SkipButton");
            skip.transform.SetParent(new GameObject("UICanvas").transform, false);
            skip.transform.parent.SetParent(root.transform, false);
            // The character: its sprite, the move and draw sprites, and the draw controller with its drag view.
            var character = scene.character;
            Object.DestroyImmediate(character.currController.gameObject);
            character.gameObject.AddComponent<SpriteRenderer>();
            foreach (var name in new[] { "moveSprite", "drawSprite", "dragView" })
                new GameObject(name).transform.SetParent(character.transform, false);
            var dragView = character.transform.Find("dragView").gameObject.AddComponent<LabirentDrawDragView>();
            dragView.img = character.transform.Find("drawSprite").gameObject.AddComponent<SpriteRenderer>();
            character.gameObject.AddComponent<LabirentCharacterDrawController>().dragView = dragView;
            root.SetActive(true);
        });
        for (var i = 1; i <= 3; i++)
            AssetBundle.RegisterPrefab("game_kedifare_data.dat", "Level " + i, EngineHost.NewPrefab("Level " + i, KediFareLevel));
    }

    const int WallLayer = 8;

    // A KediFare level on its 0.6 grid: the mouse at the origin with walls above and to its left, a big and a small
    // cheese to its right, a cat three cells below.
    static void KediFareLevel(GameObject level)
    {
        var mouse = Part(level, "mouse1", Vector2.zero, typeof(Rigidbody2D), typeof(Animator));
        new GameObject("movePoint").transform.SetParent(mouse.transform, false);
        var player = mouse.AddComponent<PlayerController>();
        player.movePoint = mouse.transform.Find("movePoint");
        player.stopPlayer = 1 << WallLayer;
        foreach (var at in new[] { new Vector2(0, 0.6f), new Vector2(-0.6f, 0) })
        {
            var wall = Part(level, "wall", at);
            wall.layer = WallLayer;
            wall.tag = "wall";
        }
        Part(level, "bigCheese", new Vector2(0.6f, 0), typeof(Cheese)).GetComponent<Cheese>().type = Cheese.CheeseType.Big;
        Part(level, "smallCheese", new Vector2(1.2f, 0), typeof(Cheese)).GetComponent<Cheese>().type = Cheese.CheeseType.Small;
        var cat = Part(level, "cat", new Vector2(0, -1.8f), typeof(Rigidbody2D));
        cat.tag = "enemy";
        var enemy = cat.AddComponent<EnemyController>();
        enemy.left = new GameObject("left");
        enemy.right = new GameObject("right");
        enemy.left.transform.SetParent(cat.transform, false);
        enemy.right.transform.SetParent(cat.transform, false);
        enemy.left.AddComponent<TriggerController>().enemy = cat;
        enemy.right.AddComponent<TriggerController>().enemy = cat;
        foreach (var cheese in level.GetComponentsInChildren<Cheese>())
            cheese.GetComponent<Collider2D>().isTrigger = true;
    }

    static GameObject Part(GameObject level, string name, Vector2 at, params System.Type[] components)
    {
        var go = new GameObject(name, components);
        go.AddComponent<BoxCollider2D>().size = new Vector2(0.5f, 0.5f);
        go.transform.SetParent(level.transform, false);
        go.transform.localPosition = at;
        return go;
    }

    // KediFare: an arrow key held until the mouse's target moves one cell (or the frame shows a wall stopped it),
    // then the mouse walks there; the engine reports the cheese and cats it meets, once each.
    public static void KediFareStep(KeyCode key, HashSet<Collider2D> met)
    {
        var player = KediFareGameManager.Instance.player;
        Input.PressKey(key);
        EngineHost.RunFrame();
        Input.ReleaseKey(key);
        EngineHost.RunUntil(() =>
        {
            var own = player.GetComponent<Collider2D>();
            foreach (var other in Object.FindObjectsOfType<Collider2D>())
            {
                if (other == own || met.Contains(other) || Vector2.Distance(other.transform.position, player.transform.position) > 0.3f) continue;
                met.Add(other);
                if (other.isTrigger) Physics2D.SendTriggerEnter(own, other);
                else if (other.CompareTag("enemy")) Physics2D.SendCollisionEnter(own, other);
            }
            return player.transform.position == player.movePoint.position;
        }, 60);
    }

    // Labirent: the finger from the character to a pixel of the maze image (x right, y up), a drag as the engine
    // delivers it to the character's collider while the pointer is there.
    public static void LabirentDragTo(float x, float y)
    {
        var scene = LabirentGameScene.instance;
        var from = scene.cam.WorldToScreenPoint(scene.character.transform.position);
        var to = scene.cam.WorldToScreenPoint(LbrCordinateUtils.PixelToWordPoint(new Vector2(x, y)));
        Input.SetMouse(to);
        UnityEngine.EventSystems.EventSystem.SimulateDrag(scene.character.gameObject, from, to);
        EngineHost.RunFrame();
    }

    // The app at its map menu, then the game's level menu.
    public static T OpenLevelMenu<T>(string gameName) where T : Assets.Scripts.Games.Common.GameModel.GameAbsDm
    {
        Register();
        GameHost.StartAtMapMenu();
        return (T)GameHost.OpenLevelMenu(gameName);
    }

    // From the map menu to a game without a level menu: its scene comes up with the shared bundle ready.
    public static ValnoVo StartGame(string gameName, string sceneKey)
    {
        Register();
        GameHost.StartAtMapMenu();
        return GameHost.StartGame(gameName, sceneKey);
    }

    // KarTopu: waits for a character standing up at its place and throws a ball at it.
    public static void HitACharacter(KarTopuPlayScene scene)
    {
        KarTopuCharacterView target = null;
        Assert.True(EngineHost.RunUntil(() => (target = scene.characterList.FirstOrDefault(c =>
            c.charState == KarTopuCharState.Ready && c.transform.position == c.showPosition)) != null, 600));
        GameHost.ClickAt(scene.cam.WorldToScreenPoint(target.showPosition));
        EngineHost.RunFrames(15);
    }

    // KareYapboz: the shortest run of clicks on blocks next to the gap that brings every block home (a search over
    // the board as the player sees it).
    public static List<KareYapbozBlockView> SolveKareYapboz(KareYapbozBoardView board)
    {
        var blocks = board.GetComponentsInChildren<KareYapbozBlockView>().Where(b => b.gameObject.activeSelf && b != board.blockPrefab).ToList();
        var size = (int)System.Math.Round(System.Math.Sqrt(blocks.Count + 1));
        int[] start = blocks.Select(b => b.rowIndex * size + b.colIndex).ToArray();
        int[] goal = blocks.Select(b => b.correctRowIndex * size + b.correctColIndex).ToArray();
        var seen = new Dictionary<string, (string from, int block)> { [string.Join(",", start)] = (null, -1) };
        var queue = new Queue<int[]>();
        queue.Enqueue(start);
        var goalKey = string.Join(",", goal);
        while (!seen.ContainsKey(goalKey))
        {
            var cells = queue.Dequeue();
            var gap = Enumerable.Range(0, size * size).Except(cells).Single();
            for (var i = 0; i < cells.Length; i++)
            {
                var c = cells[i];
                if (System.Math.Abs(c / size - gap / size) + System.Math.Abs(c % size - gap % size) != 1) continue;
                var next = (int[])cells.Clone();
                next[i] = gap;
                var key = string.Join(",", next);
                if (seen.ContainsKey(key)) continue;
                seen[key] = (string.Join(",", cells), i);
                queue.Enqueue(next);
            }
        }
        var clicks = new List<KareYapbozBlockView>();
        for (var key = goalKey; seen[key].from != null; key = seen[key].from)
            clicks.Insert(0, blocks[seen[key].block]);
        return clicks;
    }
}
