/*
 * Registers the scene builders for BrickBreaker, AraziYarisi and Batarya, and the level prefabs
 * for their three bundles, so that loading a scene or a bundle key runs the matching builder.
 * Register first makes sure GameHost's shared scenes and score window exist, then adds its own
 * entries once. Child, EggPrefab, Tagged and Brick are the small builders the scene and level
 * lambdas share. LoseThreeLives is the check the tests run once a level is under way.
 */
using Assets.Scripts.Games.AraziYarisi;
using Assets.Scripts.Games.Batarya;
using Assets.Scripts.Games.BrickBreaker;
using Assets.Scripts.Games.Common.GameComps.GameTimers;
using Assets.Scripts.Games.Common;
using UnityEngine;
using Xunit;

// The host's part for the race, the egg chain and the brick games: their game scenes and level prefabs, as Unity
// would read them from the scene and bundle files (blank art).
static class Games10Host
{
    static bool registered;

    public static void Register()
    {
        // This runs before this host's own flag, so calling Games10Host.Register alone still
        // brings in the shared menu scene, ball game and score window; GameHost's flag keeps a
        // second call from registering them again.
        GameHost.Register();
        if (registered) return;
        registered = true;
        EngineHost.RegisterScene("BrickBreaker", () =>
        {
            Blank.SceneObject<ValnoVo>("GameStarter");
            // The paddle and ball are children of the manager's object, and they are linked to
            // each other and to the manager before Blank.Fill runs on each of the three
            // components.
            var game = new GameObject("BrickBreaker").AddComponent<BrickBreakerGameManager>();
            var paddle = Child<PaddleScript>(game, "Paddle");
            var ball = Child<BallScript>(game, "Ball");
            ball.gameObject.AddComponent<Rigidbody2D>();
            ball.gameObject.AddComponent<CircleCollider2D>();
            ball.paddle = paddle.transform;
            ball.paddleScript = paddle;
            paddle.bs = ball;
            game.paddle = paddle.gameObject;
            Blank.Fill(game);
            Blank.Fill(paddle);
            Blank.Fill(ball);
        });
        EngineHost.RegisterScene("AraziYarisi", () =>
        {
            Blank.SceneObject<ValnoVo>("GameStarter");
            var game = new GameObject("AraziYarisi").AddComponent<AraziYarisiGameManager>();
            // The timer is built as its own scene object, and its clock icon gets the Animator
            // that the filled template lacks.
            game.timer = Blank.SceneObject<GameBackwardTimerVertical>("timer");
            game.timer.clockIcon.gameObject.AddComponent<Animator>();
            game.textNotifierManager = GameHost.TextNotifier();
            Blank.Fill(game);
            // The car comes with each level.
            Object.DestroyImmediate(game.car.gameObject);
        });
        // Three levels, keyed "Level 1" to "Level 3" in the bundle; each prefab's name matches its
        // key.
        for (var i = 1; i <= 3; i++)
            AssetBundle.RegisterPrefab("game_arazi_yarisi_data.dat", "Level " + i, EngineHost.NewPrefab("Level " + i, level =>
            {
                // The car is a Rigidbody2D child of the level with CarController on the same
                // object, so car.rb is that body; the wheels and the roof sensor are children of
                // the car.
                var body = Child<Rigidbody2D>(level.transform, "car");
                body.gameObject.AddComponent<BoxCollider2D>();
                body.gameObject.AddComponent<ParticleSystem>();
                var car = body.gameObject.AddComponent<CarController>();
                car.rb = body;
                car.backWheel = Child<WheelJoint2D>(car, "backWheel");
                car.frontWheel = Child<WheelJoint2D>(car, "frontWheel");
                car.defaultTriggeredTiming = 2;
                var roof = Child<BoxCollider2D>(car, "roofSensor");
                roof.isTrigger = true;
                // The roof sensor is a trigger whose controller points back at the car object.
                roof.gameObject.AddComponent<TriggerController>().Car = car.gameObject;
                // The level's markers are trigger boxes named and tagged alike: ground at (0, -1),
                // gasoline at x 20 and the finish at x 60.
                Tagged(level, "AraziYarisiGround", new Vector2(0, -1));
                Tagged(level, "gasoline", new Vector2(20, 1));
                Tagged(level, "araziYarisiFinish", new Vector2(60, 1));
            }));
        EngineHost.RegisterScene("Batarya", () =>
        {
            Blank.SceneObject<ValnoVo>("GameStarter");
            // The camera is tagged MainCamera so Unity's Camera.main lookup finds it.
            new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>().orthographic = true;
            new GameObject("GameScene");
            var game = new GameObject("Batarya").AddComponent<BataryaGameManager>();
            game.ballPrefab = EggPrefab("chainEgg");
            Blank.Fill(game);
        });
        // Built once outside the loop, so the turrets of all three levels hold the same fired-egg
        // prefab.
        var firedEgg = EggPrefab("firedEgg");
        // These keys have no space ("Level1"), unlike the other games' level keys.
        for (var i = 1; i <= 3; i++)
            AssetBundle.RegisterPrefab("game_batarya_data.dat", "Level" + i, EngineHost.NewPrefab("Level" + i, level =>
            {
                var stream = Child<BallStream>(level.transform, "BallStream");
                stream.initialBallCount = 2;
                stream.StartPosition = stream.transform;
                // The turret comes with each level, so its list of colours starts full on every level.
                var turret = Child<Batarya>(level.transform, "turret");
                turret.ball = firedEgg;
                turret.bulletStatic = Child<MeshRenderer>(turret, "bulletStatic").gameObject;
                Blank.Fill(turret);
                var path = Child<WayPoint>(level.transform, "path");
                // The path gets three points at world x -1, -2 and -3, set after parenting so they
                // are world positions.
                for (var p = 1; p <= 3; p++)
                {
                    var point = new GameObject("point" + p).transform;
                    point.SetParent(path.transform, false);
                    point.position = new Vector3(-p, 0, 0);
                }
            }));
        for (var i = 1; i <= 3; i++)
            AssetBundle.RegisterPrefab("game_brick_breaker_data.dat", "Bricks Level " + i, EngineHost.NewPrefab("Bricks Level " + i, level =>
            {
                // Each level has two bricks: one worth 1 point that breaks on 1 hit, one worth 2
                // points that needs 2 hits.
                Brick(level, "brick1hit", 1, 1, new Vector2(-1, 3));
                Brick(level, "brick2hit", 2, 2, new Vector2(1, 3));
            }));
    }

    // Three lost lives end the level as a loss: the score window offers no next level.
    public static void LoseThreeLives(ValnoVo starter, System.Action lose, System.Func<bool> over)
    {
        // over must be false before each of the three losses, so the test fails if the level ends
        // early, after the first or second loss. After the third it must be true, and the score
        // panel's next-stage button must be hidden.
        for (var i = 0; i < 3; i++)
        {
            Assert.False(over());
            lose();
        }
        Assert.True(over());
        Assert.False(starter.scorePanel.nextStageBtn.gameObject.activeSelf);
    }

    /// <summary>
    /// With worldPositionStays false the child sits at the parent's origin; the method returns the
    /// component added, not the object.
    /// </summary>
    static T Child<T>(Component parent, string name) where T : Component
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        return go.AddComponent<T>();
    }

    // An egg: its ball script, renderer, body and collider.
    static GameObject EggPrefab(string name) => EngineHost.NewPrefab(name, egg =>
    {
        egg.AddComponent<MeshRenderer>();
        // Gravity is off, so the eggs move only as the game moves them.
        egg.AddComponent<Rigidbody>().useGravity = false;
        egg.AddComponent<Collider>();
        egg.AddComponent<Ball>().ballRadius = 0.5f;
    });

    static void Tagged(GameObject level, string tag, Vector2 at)
    {
        // The object is named after its tag, and its position is set after parenting, so at is a
        // world position.
        var go = new GameObject(tag) { tag = tag };
        go.transform.SetParent(level.transform, false);
        go.transform.position = at;
        go.AddComponent<BoxCollider2D>().isTrigger = true;
    }

    /// <summary>
    /// points and hitsToBreak go straight to the brick script; the tag doubles as the object's
    /// name.
    /// </summary>
    static void Brick(GameObject level, string tag, int points, int hits, Vector2 at)
    {
        var brick = new GameObject(tag) { tag = tag };
        brick.transform.SetParent(level.transform, false);
        brick.transform.position = at;
        brick.AddComponent<SpriteRenderer>();
        brick.AddComponent<BoxCollider2D>();
        var script = brick.AddComponent<BrickScript>();
        script.points = points;
        script.hitsToBreak = hits;
    }
}
