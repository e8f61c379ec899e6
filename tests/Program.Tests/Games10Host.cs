using Assets.Scripts.Games.BrickBreaker;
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
        GameHost.Register();
        if (registered) return;
        registered = true;
        EngineHost.RegisterScene("BrickBreaker", () =>
        {
            Blank.SceneObject<ValnoVo>("GameStarter");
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
        for (var i = 1; i <= 3; i++)
            AssetBundle.RegisterPrefab("game_brick_breaker_data.dat", "Bricks Level " + i, EngineHost.NewPrefab("Bricks Level " + i, level =>
            {
                Brick(level, "brick1hit", 1, 1, new Vector2(-1, 3));
                Brick(level, "brick2hit", 2, 2, new Vector2(1, 3));
            }));
    }

    // Three lost lives end the level as a loss: the score window offers no next level.
    public static void LoseThreeLives(ValnoVo starter, System.Action lose, System.Func<bool> over)
    {
        for (var i = 0; i < 3; i++)
        {
            Assert.False(over());
            lose();
        }
        Assert.True(over());
        Assert.False(starter.scorePanel.nextStageBtn.gameObject.activeSelf);
    }

    static T Child<T>(Component parent, string name) where T : Component
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        return go.AddComponent<T>();
    }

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
