using System.Linq;
using App.EvneMex.ResDownloader;
using Assets.Scripts.Games.Common;
using Assets.Scripts.Games.DenizMacerasi;
using Assets.Scripts.Mdl.Reward;
using UnityEngine;
using Xunit;

public class DenizMacerasiTests
{
    static DenizMacerasiGameManager StartRun()
    {
        Games11Host.StartGame("denizMacerasi", "denizMacerasi", () => DenizMacerasiGameManager.Instance.player.GetComponent<PlayerController>()
            && Time.timeScale == 1f && GameHost.Find<ValnoVo>().sharedBundle.currState == PostBundleState.Ready);
        return DenizMacerasiGameManager.Instance;
    }

    [Fact]
    public void ThePlayerRunsRightJumpsCollectsCoinsAndTheSharkEndsTheRunWithItsScore()
    {
        var game = StartRun();
        var player = game.player.GetComponent<PlayerController>();
        var body = player.GetComponent<Rigidbody2D>();
        Assert.Same(game.player.transform, game.cameraControl.Follow);

        // The arrow key moves the player right; from the ground it jumps, once more in the air, and not a third time.
        var feet = player.transform.Find("groundCheck").GetComponent<Collider2D>();
        var ground = GameObject.Find("seaFloor").GetComponent<Collider2D>();
        Physics2D.SendTriggerEnter(feet, ground);
        Input.SetAxis("Horizontal", 1);
        Games11Host.RunMoving(1, body);
        Assert.Equal(10f, body.velocity.x);
        Assert.True(player.GetComponent<Animator>().GetBool("walk"));
        foreach (var lift in new[] { 8f, 8f, 0f })
        {
            body.velocity = new Vector2(body.velocity.x, 0);
            Input.PressKey(KeyCode.Space);
            EngineHost.RunFrame();
            Input.ReleaseKey(KeyCode.Space);
            Assert.Equal(lift, body.velocity.y);
            Physics2D.SendTriggerExit(feet, ground);
        }
        body.velocity = new Vector2(body.velocity.x, 0);

        // Two coins are touched on the way; the score follows the distance.
        var coins = Object.FindObjectsOfType<Coin>().Take(2).ToList();
        foreach (var coin in coins)
            Physics2D.SendTriggerEnter(coin.GetComponent<Collider2D>(), player.GetComponent<Collider2D>());
        Assert.Equal(2, game.coinScore);
        Assert.Equal("2", game.textCoin.text);
        Games11Host.RunMoving(900, body);
        EngineHost.RunFrame();
        Assert.Equal((int)(player.transform.position.x * 1.2f), game.score);
        Assert.Equal(game.score, PlayerPrefs.GetInt("highScore"));

        // Near the shark it starts swimming; touching it ends the run as a loss with the score's stars and the coins.
        var shark = GameObject.Find("shark").GetComponent<Rigidbody2D>();
        Assert.Equal(-3f, shark.velocity.x);
        var starter = GameHost.Find<ValnoVo>();
        Physics2D.SendCollisionEnter(player.GetComponent<Collider2D>(), shark.GetComponent<Collider2D>());
        Assert.True(game.gameOver);
        Assert.InRange(game.score, 350, 699);
        Assert.Equal(2, starter.scorePanel.headerView.starCount);
        Assert.Equal(" +2", starter.scorePanel.skillCoinView.newCountLabel.text);
        Assert.Null(game.cameraControl.Follow);

        // A run restarted and ended at other distances gets the stars of their scores.
        foreach (var (x, stars) in new[] { (80f, 0), (250f, 1), (600f, 3) })
        {
            game.Restart();
            Assert.True(EngineHost.RunUntil(() => !game.gameOver && Time.timeScale == 1f, 30));
            game.player.transform.position = new Vector3(x, 0);
            EngineHost.RunFrame();
            game.GameOver(false);
            Assert.Equal(stars, starter.scorePanel.headerView.starCount);
        }
    }
}
