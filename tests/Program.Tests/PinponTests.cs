using System.Linq;
using Assets.Scripts.Games.Pinpon;
using UnityEngine;
using Xunit;

public class PinponTests
{
    // After the countdown the ball flies at the computer; each racket hit scores 50 for that racket, the mouse moves
    // the player's racket, and the ball past the computer's wall wins with stars and coins for the player's score.
    [Fact]
    public void TheBallPastTheComputersWallWinsWithStarsForThePlayersHits()
    {
        var game = Games14Host.PlayPinpon(out var starter);
        var ball = game.ball;
        Assert.True(ball.activeSelf);
        Assert.Equal(new Vector2(10, 0), ball.GetComponent<Rigidbody2D>().velocity);
        var human = GameHost.Find<HumanRacket>();
        var ai = GameHost.Find<AIRacket>();

        Input.SetMouse(Camera.main.WorldToScreenPoint(new Vector3(0, 2)));
        EngineHost.RunFrame();
        Assert.Equal(2, human.transform.position.y, 3);

        for (var i = 0; i < 11; i++)
        {
            Games14Host.Hit(ball, "AIRacket");
            Assert.True(ball.GetComponent<Rigidbody2D>().velocity.x < 0);
            Games14Host.Hit(ball, "HumanRacket");
            Assert.True(ball.GetComponent<Rigidbody2D>().velocity.x > 0);
        }
        Assert.Equal(550, human.Score);
        Assert.Equal(550, ai.Score);
        Games14Host.Hit(ball, "SAG_DUVAR");
        Assert.True(game.gameHasEnded);
        Assert.False(ball.activeSelf);
        Assert.Equal("550", Games14Host.ShownScore(starter));
        Assert.Equal(2, starter.scorePanel.headerView.starCount);
        Assert.Equal(" +5", starter.scorePanel.skillCoinView.newCountLabel.text);
    }

    // The ball past the player's wall loses without coins.
    [Fact]
    public void TheBallPastThePlayersWallLoses()
    {
        var game = Games14Host.PlayPinpon(out var starter);
        Games14Host.Hit(game.ball, "HumanRacket");
        Games14Host.Hit(game.ball, "SOL_DUVAR");
        Assert.True(game.gameHasEnded);
        Assert.Equal("50", Games14Host.ShownScore(starter));
        Assert.Equal("", starter.scorePanel.skillCoinView.newCountLabel.text);
    }

    // A bonus appears on the table in time (a try every 20 s, each a coin toss; its sprite from Resources); only a ball
    // the player hit last takes it: a bigger racket, a bigger ball, or 100 a hit for a while.
    [Fact]
    public void ABonusTakenAfterThePlayersHitActsByItsKind()
    {
        var game = Games14Host.PlayPinpon(out _);
        Assert.True(EngineHost.RunUntil(() => GameHost.Find<BonusController>() != null, 30 * 200));
        EngineHost.RunFrame();
        var bonus = GameHost.Find<BonusController>();
        bonus.name = "tableBonus";
        var kind = bonus.GetComponent<SpriteRenderer>().sprite.name;
        var human = GameHost.Find<HumanRacket>();

        Games14Host.Hit(game.ball, "AIRacket");
        Games14Host.Hit(game.ball, "tableBonus");
        Assert.NotNull(GameObject.Find("tableBonus"));
        Games14Host.Hit(game.ball, "HumanRacket");
        Games14Host.Hit(game.ball, "tableBonus");
        Assert.Null(GameObject.Find("tableBonus"));
        Games14Host.Hit(game.ball, "HumanRacket");
        Assert.Equal(kind == "fifety" ? 150 : 100, human.Score);
        Assert.Equal(kind == "expended_racket" ? 2 : 1, human.transform.localScale.y);
        Assert.Equal(kind == "expended_ball" ? 2 : 1, game.ball.transform.localScale.y);
    }
}
