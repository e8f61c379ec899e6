/*
 * Checks the ball-balance game's lives. Fall drops the ball by calling its OnTriggerEnter handler
 * with a temporary Ground-tagged collider, then destroys that collider. The test reads lives, the
 * ball's position and gravity, and the score panel.
 */
using Assets.Scripts.Games.BallBalance;
using UnityEngine;
using Xunit;

public class BallBalanceRulesTests
{
    // The ball drops into the fall zone under the board: the engine sends it the trigger of a Ground-tagged collider.
    static void Fall(BallControl ball)
    {
        var zone = new GameObject("fallZone") { tag = "Ground" };
        ball.transform.position = new Vector3(0, -20, 0);
        // SendMessage calls the handler at once, so no physics step is needed before the asserts.
        ball.SendMessage("OnTriggerEnter", zone.AddComponent<Collider>());
        Object.Destroy(zone);
    }

    [Fact]
    public void AFallCostsALifeAndRespawnsTheBallTheStarsAreTheLivesLeftAndTheThirdFallLoses()
    {
        GameHost.StartAtMapMenu();
        GameHost.OpenLevelMenu();
        var starter = GameHost.PlayLevel(0);
        var game = BallBalanceGameManager.Instance;
        var ball = GameHost.Find<BallControl>();
        var start = ball.transform.position;

        Fall(ball);
        // One fall from three lives leaves 2, and the ball goes back to where it started with
        // gravity still on.
        Assert.Equal(2, game.lives);
        Assert.Equal(start, ball.transform.position);
        Assert.True(ball.GetComponent<Rigidbody>().useGravity);
        GameHost.CollectAll();
        // Two lives left give 2 stars and 4 coins, two per star.
        Assert.Equal(2, starter.scorePanel.headerView.starCount);
        Assert.Equal(" +4", starter.scorePanel.skillCoinView.newCountLabel.text);

        starter.Restart();
        // A restart restores 3 lives and rebuilds the collectables within 30 frames.
        Assert.True(EngineHost.RunUntil(() => game.lives == 3 && GameHost.Find<BallBalanceCollectables>() != null, 30));
        Games10Host.LoseThreeLives(starter, () => Fall(ball), () => game.gameOver);
        Assert.Equal(0, starter.scorePanel.headerView.starCount);
        // After the third fall the ball's gravity is off, so it no longer moves.
        Assert.False(ball.GetComponent<Rigidbody>().useGravity);
    }
}
