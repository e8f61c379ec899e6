/*
 * Builds the test app's scenes for EggCatching, DenizMacerasi, Crossword, CaveRun and the three
 * ColoringBook scenes, plus the crossword board prefab. These are registered once, the first time
 * a test starts a game through StartGame, which then brings the app to its map menu, fires the
 * game start command and runs frames until the game's first scene is up. Each builder creates the
 * scene's components, wires by hand the links Blank.Fill does not make, calls Blank.Fill, and then
 * sets fields on the objects that Fill produced. RunMoving stands in for the physics step for
 * bodies a test follows, and Clip gives every sound a short clip.
 */
using System.Linq;
using App.EvneMex;
using Assets.Scripts.App.Commands;
using Assets.Scripts.Common.CommonComps.PrefabProvider;
using Assets.Scripts.Games.CaveRun;
using Assets.Scripts.Games.CaveRun.character;
using Assets.Scripts.Games.CaveRun.gameModel;
using Assets.Scripts.Games.CaveRun.gameWord;
using Assets.Scripts.Games.CaveRun.gameWord.collectable;
using Assets.Scripts.Games.CaveRun.gameWord.obstacles;
using Assets.Scripts.Games.CaveRun.helpers;
using Assets.Scripts.Games.CaveRun.stateMachine;
using Assets.Scripts.Games.ColoringBook;
using Assets.Scripts.Games.ColoringBook.ColoringBookUI;
using Assets.Scripts.Games.ColoringBook.FreeColoring;
using Assets.Scripts.Games.Common;
using Assets.Scripts.Games.Common.GameComps.GameParticle;
using Assets.Scripts.Games.Common.GameComps.ScoreIndicator;
using Assets.Scripts.Games.Crossword;
using Assets.Scripts.Games.DenizMacerasi;
using Assets.Scripts.Games.EggCatching;
using Assets.Scripts.Games.EggCatching.PlayObjects;
using Assets.Scripts.Games.EggCatching.PlayObjects.Eggs;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The host's part for the games of CaveRun, ColoringBook, Crossword, DenizMacerasi and EggCatching: their scenes and
// the prefabs their inspectors hold, as Unity would read them from the scene and bundle files (blank art, silent clips).
static class Games11Host
{
    static bool registered;

    static void StartAtMapMenu()
    {
        // Registration happens only on the first call, but GameHost.StartAtMapMenu below runs
        // every time, so each StartGame begins again from the map menu.
        if (!registered)
        {
            registered = true;
            EngineHost.RegisterScene("EggCatching", BuildEggCatching);
            EngineHost.RegisterScene("DenizMacerasi", BuildDenizMacerasi);
            EngineHost.RegisterScene("Crossword", BuildCrossword);
            EngineHost.RegisterScene("CaveRun", BuildCaveRun);
            EngineHost.RegisterScene("ColoringBookMenu", BuildColoringBookMenu);
            EngineHost.RegisterScene("ColoringBook", BuildColoringBook);
            EngineHost.RegisterScene("FreeColoring", BuildFreeColoring);
            // The Board prefab carries its own nested Tile prefab, a sprite with a collider and a
            // canvas. The canvas holds a LetterText and a PreviewContainer with a Text.
            AssetBundle.RegisterPrefab("game_crossword_data.dat", "Board", Prefab("Board", board =>
                board.AddComponent<BoardManager>().tilePrefab = Prefab("Tile", tile =>
                {
                    tile.AddComponent<SpriteRenderer>();
                    var canvas = Child("Canvas", tile);
                    Child("LetterText", canvas).AddComponent<TextMeshProUGUI>();
                    Child("Text", Child("PreviewContainer", canvas)).AddComponent<TextMeshProUGUI>();
                    tile.AddComponent<BoxCollider2D>();
                    tile.AddComponent<TileView>();
                })));
        }
        GameHost.StartAtMapMenu();
    }

    // From the map a game button starts the game group; the run ends when its first scene is up and, if given, ready.
    public static void StartGame(string gameName, string sceneKey, System.Func<bool> ready = null)
    {
        StartAtMapMenu();
        Facade.ins.Fire(new GameStartCommand { gameName = gameName });
        Assert.True(NavApp.RunUntilScene(sceneKey));
        // With a ready check the run goes on for up to 300 frames until it holds; without one,
        // StartGame returns as soon as the scene is up.
        if (ready != null) Assert.True(EngineHost.RunUntil(ready, 300));
    }

    /// <summary>
    /// 4410 samples at 44100 Hz on one channel make a clip one tenth of a second long, not
    /// streamed.
    /// </summary>
    public static AudioClip Clip(string name) => AudioClip.Create(name, 4410, 1, 44100, false);

    static GameObject Prefab(string name, System.Action<GameObject> build) => EngineHost.NewPrefab(name, build);

    static void BuildEggCatching()
    {
        Blank.SceneObject<ValnoVo>("GameStarter");
        var go = new GameObject("EggCatching");
        var scene = go.AddComponent<EggCatchingPlayScene>();
        scene.notyfManager = GameHost.TextNotifier();
        // The notifier is parented under the game object, so it goes with the scene.
        scene.notyfManager.transform.SetParent(go.transform, false);

        var basket = new GameObject("basket").AddComponent<ECBasketComp>();
        basket.transform.SetParent(go.transform, false);
        var basketRenderer = new GameObject("basketRenderer");
        basketRenderer.transform.SetParent(basket.transform, false);
        // The basket's collider and renderer sit on a child object, while its Animator is on the
        // basket itself.
        basket.eggCollider = basketRenderer.AddComponent<PolygonCollider2D>();
        basket.spriteRenderer = basketRenderer.AddComponent<SpriteRenderer>();
        basket.animRef = basket.gameObject.AddComponent<Animator>();
        basket.explodingComp = Blank.SceneObject<ECBasketExplodingComp>("exploding");
        basket.explodingComp.explodeAnim = Blank.SceneObject<Assets.Scripts.Common.FlashToUnity.F2UAnimator>("explodeAnim");
        scene.basketComp = basket;
        Blank.Fill(scene);
        // These lines come after Blank.Fill because they read fields this builder never sets
        // itself: cam, timerView, eggGenerator, prefabProvider and egg_sfx.
        basket.cam = scene.cam;
        // The timer is kept from starting on its own.
        scene.timerView.autoStart = false;
        scene.timerView.clockIcon.gameObject.AddComponent<Animator>();
        scene.eggGenerator.prefabProvider = scene.prefabProvider;
        // Seven named clips, one for each sound in this list.
        scene.egg_sfx.clipList = new[] { "beepLow", "beepHigh", "basketCatch", "Explode", "swoosh1", "swoosh3", "gainTime" }
            .Select(Clip).ToList();

        // Six score eggs, "f2u_EggAnim_1" to "f2u_EggAnim_6", then the rotten, mine and time eggs
        // under the generator's own name constants, so the provider's names match what the
        // generator asks for. With the score text that makes ten prefabs in the provider's list.
        var eggs = Enumerable.Range(1, 6).Select(i => Egg<ECScoreGainEgg>("f2u_EggAnim_" + i))
            .Append(Egg<ECEggRotten>(EggCatchingEggGenerator.rottenEggName))
            .Append(Egg<ECEggExplode>(EggCatchingEggGenerator.mineEggName))
            .Append(Egg<ECGainTimeEgg>(EggCatchingEggGenerator.timeEggName));
        var text = Prefab("ScoreGainText", t => t.AddComponent<ScoreGain2DTextView>().textComp = t.AddComponent<TextMeshPro>());
        scene.prefabProvider.prefabList = eggs.Append(text).ToArray();
    }

    // The engine's solver for the bodies the test follows: each frame a body moves by its velocity.
    public static void RunMoving(int frames, params Rigidbody2D[] bodies)
    {
        // Each frame runs first and then moves the bodies. For example, velocity (2, 0) with a
        // delta time of 0.02 moves a body 0.04 units to the right per frame. Destroyed bodies
        // compare as false in Unity and are skipped.
        for (var i = 0; i < frames; i++)
        {
            EngineHost.RunFrame();
            foreach (var body in bodies.Where(b => b))
                body.transform.position += (Vector3)(body.velocity * Time.deltaTime);
        }
    }

    /// <summary>
    /// The position is set after parenting, so x is a world position on the line y = 0.
    /// </summary>
    static GameObject Body(string name, string tag, Transform parent, float x)
    {
        var go = new GameObject(name) { tag = tag };
        go.AddComponent<Rigidbody2D>();
        go.AddComponent<BoxCollider2D>();
        go.transform.SetParent(parent, false);
        go.transform.position = new Vector3(x, 0);
        return go;
    }

    static void BuildDenizMacerasi()
    {
        Blank.SceneObject<ValnoVo>("GameStarter");
        var go = new GameObject("DenizMacerasi");
        var game = go.AddComponent<DenizMacerasiGameManager>();
        // The player is tagged "player" with speed 10 and jump 8. Its groundCheck child is a
        // trigger whose control points back at the player object.
        game.playerPrefab = Prefab("Player", p =>
        {
            p.tag = "player";
            p.AddComponent<Rigidbody2D>();
            p.AddComponent<BoxCollider2D>();
            p.AddComponent<Animator>();
            var controller = p.AddComponent<PlayerController>();
            controller.speed = 10;
            controller.jump = 8;
            var feet = new GameObject("groundCheck");
            feet.AddComponent<BoxCollider2D>().isTrigger = true;
            feet.AddComponent<TriggerControl>().player = p;
            feet.transform.SetParent(p.transform, false);
        });
        game.coinsPrefab = Prefab("Coins", c =>
        {
            // Three coins at world x 10, 20 and 30.
            for (var i = 1; i <= 3; i++)
                Body("coin" + i, "Untagged", c.transform, 10 * i).AddComponent<Coin>();
        });
        game.shipsPrefab = Prefab("Ships", s => Body("ship", "Untagged", s.transform, 20).AddComponent<ShipController>().speed = 2);
        Blank.Fill(game);
        // These scene objects come after Blank.Fill: the floor at x 0 tagged "ground", the shark
        // at x 305, and the wake mover and falling stone at x 300, both the shark and the stone
        // tagged "enemy".
        Body("seaFloor", "ground", go.transform, 0);
        var shark = Body("shark", "enemy", go.transform, 305);
        var wake = Body("sharkWake", "Untagged", go.transform, 300).AddComponent<WakeUpMove>();
        wake.shark = shark;
        wake.fallingStone = Body("stone", "enemy", go.transform, 300);
        wake.speed = -3;
        wake.gravity = 1;
    }

    /// <summary>
    /// The RectTransform is added before parenting, so the object joins its parent as a UI element.
    /// </summary>
    static GameObject Child(string name, GameObject parent)
    {
        var go = new GameObject(name);
        go.AddComponent<RectTransform>();
        go.transform.SetParent(parent.transform, false);
        return go;
    }

    static void BuildCrossword()
    {
        Blank.SceneObject<ValnoVo>("GameStarter");
        var game = Blank.SceneObject<CrosswordGameManager>("Crossword");
        // The board manager made by SceneObject is destroyed; a BoardManager also comes with the
        // "Board" prefab registered in the crossword bundle.
        Object.DestroyImmediate(game.boardManager.gameObject);
        // The line starts with an empty point array, not with no array at all.
        game.wordLinker.lineRenderer.Points = new Vector2[0];
        game.wordLinker.letterViewPrefab = Prefab("Letter", l =>
        {
            l.AddComponent<RectTransform>();
            l.AddComponent<TextMeshProUGUI>();
            l.AddComponent<WordLinkerLetterUI>();
        });
    }

    // A platform block of the cave is 134x114 pixels at 100 per unit: one unit wide and high once its edges overlap.
    static Sprite Block(int i) => Sprite.Create(new Texture2D(134, 114) { name = "block_" + i }, new Rect(0, 0, 134, 114), new Vector2(0.5f, 0.5f));

    static void BuildCaveRun()
    {
        Blank.SceneObject<ValnoVo>("GameStarter");
        var go = new GameObject("CaveRun");
        var scene = go.AddComponent<CaveRunPlayScene>();
        scene.textNotifier = GameHost.TextNotifier();
        var character = scene.character = new GameObject("character").AddComponent<CaveRunCharacterView>();
        character.transform.SetParent(go.transform, false);
        character.rigidBody = character.gameObject.AddComponent<Rigidbody2D>();
        character.boxCollider = character.gameObject.AddComponent<BoxCollider2D>();
        character.stateMachine = new GameObject("states").AddComponent<CaveStateMachine>();
        character.stateMachine.transform.SetParent(character.transform, false);
        character.stateMachine.character = character;
        // The state machine is filled before the scene, after its character link is set by hand.
        Blank.Fill(character.stateMachine);
        Blank.Fill(scene);
        // Every public AudioClip field of the scene's sfx object gets a clip named after the
        // field.
        foreach (var field in typeof(CaveRunSfx).GetFields().Where(f => f.FieldType == typeof(AudioClip)))
            field.SetValue(scene.caveSfx, Clip(field.Name));
        var walkWay = scene.parallax.walkWay;
        walkWay.cam = scene.cam;
        // Four block sprites, named "block_0" to "block_3".
        walkWay.blockSprites = Enumerable.Range(0, 4).Select(Block).ToArray();
        // The bundle prefab holds the block prefab, and each block's component is linked to its
        // own SpriteRenderer.
        walkWay.bundlePrefab = Prefab("bundle", b =>
        {
            var bundle = b.AddComponent<CaveRunPathBlockBundle>();
            bundle.boxCollider = b.AddComponent<BoxCollider2D>();
            bundle.blockPrefab = Prefab("block", k => k.AddComponent<CaveRunPathBlock>().spriteRenderer = k.AddComponent<SpriteRenderer>())
                .GetComponent<CaveRunPathBlock>();
        }).GetComponent<CaveRunPathBlockBundle>();
        // Five obstacles, each switching the character to a state: ice_floor and water_floor to
        // HitIce, the volcano to HitFire and the two rocks to HitCommon.
        var obstacles = new[] { ("ice_floor", CaveRunCharState.HitIce), ("water_floor", CaveRunCharState.HitIce),
            ("f2u_cr_volcano", CaveRunCharState.HitFire), ("water_rock_1", CaveRunCharState.HitCommon), ("water_rock_2", CaveRunCharState.HitCommon) };
        // The provider's list is the five obstacle prefabs followed by gold_coin, six in all, each
        // named by its key.
        scene.prefabProvider.prefabList = obstacles.Select(o => Prefab(o.Item1, p =>
            {
                p.AddComponent<BoxCollider2D>().isTrigger = true;
                p.AddComponent<CaveRunObstacleComp>().switchState = o.Item2;
            }))
            .Append(Prefab("gold_coin", c =>
            {
                c.AddComponent<CircleCollider2D>().isTrigger = true;
                c.AddComponent<CaveRunCollactableBase>();
            })).ToArray();
        // The cave floor is a separate scene object with a box collider and the ground layer
        // component.
        new GameObject("caveFloor").AddComponent<BoxCollider2D>().gameObject.AddComponent<CaveRunGroundLayer>();
    }

    // The type menu's three buttons (picture, free, maze), named by their game type, and a hint that fades in.
    static void BuildColoringBookMenu()
    {
        var menu = new GameObject("ColoringBookMenu").AddComponent<CLBTypeSelectorMenuScene>();
        // Buttons type_0 to type_2 go into the menu as their RectTransforms, in that order.
        menu.buttons = Enumerable.Range(0, 3).Select(i => Child("type_" + i, menu.gameObject).AddComponent<CLBTypeSelectorMenuButton>().transform as RectTransform).ToArray();
        menu.fadeInAfterMoveList = new[] { Child("hint", menu.gameObject).AddComponent<CanvasGroup>() };
    }

    // The drawing is shown at its pixel size with its bottom-left corner at the screen's, so a screen point is its pixel.
    static T PlaySection<T>(GameObject scene, System.Func<T, Image> image, System.Func<T, ColoringBookPointerView> pointer) where T : Component
    {
        var section = Child("playSection", scene);
        // The centre (420, 315) is half the drawing's size of 840x630, so the drawing spans from
        // (0, 0) to (840, 630).
        section.transform.position = new Vector3(420, 315);
        Child("partsHolder", section);
        var play = Blank.Fill(section.AddComponent<T>());
        image(play).rectTransform.sizeDelta = new Vector2(840, 630);
        // The pointer view that Blank.Fill made gets the Image it draws with.
        pointer(play).gameObject.AddComponent<Image>();
        return play;
    }

    static CLBColorSelectUI ColorSelector(GameObject scene)
    {
        var selector = Child("colors", scene).AddComponent<CLBColorSelectUI>();
        // The colour button template is filled and given its Button before the selector itself is
        // filled.
        selector.btnPrefab = Blank.Fill(Child("colorBtn", selector.gameObject).AddComponent<CLBSelectColorBtn>());
        selector.btnPrefab.gameObject.AddComponent<Button>();
        return Blank.Fill(selector);
    }

    static FenbetoParticleLayer Particles(GameObject scene)
    {
        var layer = Blank.Fill(Child("particles", scene).AddComponent<FenbetoParticleLayer>());
        // The two particle prefabs, "wrong" and "CFX_Firework_Trails_Gravity", each hold just a
        // ParticleSystem.
        layer.prefabs = new[] { "wrong", "CFX_Firework_Trails_Gravity" }.Select(n => Prefab(n, p => p.AddComponent<ParticleSystem>())).ToArray();
        return layer;
    }

    static void BuildColoringBook()
    {
        Blank.SceneObject<ValnoVo>("GameStarter");
        var go = new GameObject("ColoringBook");
        var scene = go.AddComponent<ColoringBookPlayScene>();
        scene.playSection = PlaySection<ColoringBookPlaySection>(go, p => p.image, p => p.pointerView);
        var zoomer = scene.playSection.zoomer;
        // The zoomer gets no camera, and its scroll rect and content are both the drawing's
        // 840x630, so there is nothing to scroll at first.
        zoomer.targetCam = null;
        zoomer.scrollRect.sizeDelta = zoomer.scrollContent.sizeDelta = new Vector2(840, 630);
        scene.colorSelector = ColorSelector(go);
        scene.particleLayer = Particles(go);
        Blank.Fill(scene);
        // The toggle's label is added after Blank.Fill, once freeModeToggle exists.
        Child("label", scene.freeModeToggle.gameObject).AddComponent<Text>();
        scene.timerView.clockIcon.gameObject.AddComponent<Animator>();
    }

    static void BuildFreeColoring()
    {
        Blank.SceneObject<ValnoVo>("GameStarter");
        var go = new GameObject("FreeColoring");
        var scene = go.AddComponent<FreeColoringPlayScene>();
        scene.playSection = PlaySection<FreeColorinPlaySection>(go, p => p.image, p => p.pointerView);
        scene.colorSelector = ColorSelector(go);
        scene.particleLayer = Particles(go);
        Blank.Fill(scene);
    }

    /// <summary>
    /// Each egg has a body, a circle collider, the shared egg component and its own type T. Its
    /// sprite renderer sits on an "art" child.
    /// </summary>
    static GameObject Egg<T>(string name) where T : Component => Prefab(name, egg =>
    {
        egg.AddComponent<Rigidbody2D>();
        egg.AddComponent<CircleCollider2D>();
        egg.AddComponent<EggCatchingEggComp>();
        egg.AddComponent<T>();
        var art = new GameObject("art");
        art.AddComponent<SpriteRenderer>();
        art.transform.SetParent(egg.transform, false);
    });
}
