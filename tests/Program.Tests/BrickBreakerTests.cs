/*
 * Plays the brick-breaker's first level. Launch, Lose and Hit call the ball's handlers directly,
 * so a launch, a lost ball or a brick collision happens at once without physics. The test loses
 * three balls, restarts and clears the new bricks to check the stars, score, coins and the
 * unlocked next stage.
 */
using System.Linq;
using Assets.Scripts.Games.BrickBreaker;
using UnityEngine;
using Xunit;

public class BrickBreakerTests
{
    // The ball is tapped off the paddle, then the engine reports it hitting a brick or leaving the view.
    static void Launch(BallScript ball) => ball.SendMessage("OnMouseDown");
    /// <summary>
    /// Returns the first brick with the tag; a second hit on the same tag reaches the same brick
    /// while it lasts.
    /// </summary>
    static BrickScript Brick(string tag) => Object.FindObjectsOfType<BrickScript>().First(b => b.CompareTag(tag));
    static void Hit(BallScript ball, string brick) => Physics2D.SendCollisionEnter(ball.GetComponent<Collider2D>(), Brick(brick).GetComponent<Collider2D>());
    static void Lose(BallScript ball) => ball.SendMessage("OnBecameInvisible");

    [Fact]
    public void ThreeLostBallsLoseARestartCountsOnlyTheNewBricksAndClearingThemWinsStarsForTheLivesLeft()
    {
        Games10Host.Register();
        GameHost.StartAtMapMenu();
        var dm = GameHost.OpenLevelMenu<BrickBreakerGameDm>("brickBreaker");
        var starter = GameHost.PlayLevel(0, "brickBreaker", () => GameHost.Find<BrickScript>() != null);
        var game = BrickBreakerGameManager.Instance;
        var ball = GameHost.Find<BallScript>();

        Launch(ball);
        Assert.True(ball.inPlay);
        Assert.True(ball.rb.velocity.y > 0);
        Hit(ball, "brick2hit");
        // A brick2hit brick needs two hits, so one hit leaves 1.
        Assert.Equal(1, Brick("brick2hit").hitsToBreak);
        Games10Host.LoseThreeLives(starter, () => Lose(ball), () => game.gameOver);

        starter.Restart();
        Assert.True(EngineHost.RunUntil(() => !game.gameOver, 30));
        // After the restart the level counts only the 2 newly built bricks and has 3 lives again.
        Assert.Equal(2, game.bricks.Count);
        Assert.Equal(3, game.lives);
        EngineHost.RunFrames(2);
        Launch(ball);
        // One ball lost here leaves 2 lives for the stars below.
        Lose(ball);
        Launch(ball);
        // The brick1hit brick breaks at once; the brick2hit brick takes two hits, and the last one
        // clears the level.
        Hit(ball, "brick1hit");
        Hit(ball, "brick2hit");
        Assert.False(game.gameOver);
        Hit(ball, "brick2hit");
        Assert.True(game.gameOver);
        var panel = starter.scorePanel;
        Assert.True(panel.nextStageBtn.gameObject.activeSelf);
        // Two lives left give 2 stars and " +4" coins; the win also unlocks stage 1 of the level
        // list.
        Assert.Equal(2, panel.headerView.starCount);
        Assert.Equal("300", panel.fieldsHolder.GetComponentsInChildren<Assets.Scripts.Games.Common.GameScoreView.GameScoreFieldLineGroup>().Single().valueField.text);
        Assert.Equal(" +4", panel.skillCoinView.newCountLabel.text);
        Assert.False(dm.stageList[1].reg.locked);
    }
}
