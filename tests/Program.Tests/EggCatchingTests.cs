/*
 * Plays an egg catching round through its scene. The first test drags the basket, sends each new
 * egg into the basket's collider or a floor collider depending on its kind, and lets the 30 s
 * timer run out, then checks the score, stars and skill coins on the score panel. The second test
 * feeds scores in directly to check a lost round and the score reset on restart.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Games.Common;
using Assets.Scripts.Games.EggCatching;
using Assets.Scripts.Games.EggCatching.PlayObjects;
using Assets.Scripts.Games.EggCatching.PlayObjects.Eggs;
using Assets.Scripts.Mdl.Reward;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class EggCatchingTests
{
    static EggCatchingPlayScene StartRound()
    {
        // The round counts as started once the egg generator's flag is set.
        Games11Host.StartGame("renkliYumurtalar", "renkliYumurtalar", () => EggCatchingPlayScene.instance.eggGenerator.generateFlag);
        var scene = EggCatchingPlayScene.instance;
        Assert.Equal(30f, scene.timerView.bufferSecond, 1);
        return scene;
    }

    [Fact]
    public void TheBasketCatchesFallingEggsUntilTheClockRunsOutAndTheScoreGivesStarsAndCoins()
    {
        // A fixed seed makes the sequence of eggs the same on every run.
        Random.InitState(11);
        var scene = StartRound();
        var starter = GameHost.Find<ValnoVo>();
        var basket = scene.basketComp;

        // A drag on the basket moves it with the pointer.
        var x = basket.transform.position.x;
        // The pointer goes down at x 800 and the mouse then moves to 900, so one frame of dragging
        // should shift the basket right.
        Input.SetMouse(new Vector3(800, 100));
        basket.OnPointerDown(new PointerEventData(EventSystem.current) { position = new Vector2(800, 100) });
        Input.SetMouse(new Vector3(900, 100));
        EngineHost.RunFrame();
        basket.OnPointerUp(new PointerEventData(EventSystem.current));
        Assert.True(basket.transform.position.x > x);

        // Score and time eggs are caught, a rotten egg once (5 s off), the others and every mine fall past.
        var seen = new HashSet<EggCatchingEggComp>();
        // A new collider carrying ECBasementView serves as the floor that missed eggs hit.
        var basement = new GameObject("basement").AddComponent<BoxCollider2D>();
        basement.gameObject.AddComponent<ECBasementView>();
        int caught = 0, rotten = 0;
        Assert.True(EngineHost.RunUntil(() =>
        {
            // seen.Add passes only eggs not yet handled, so each egg gets exactly one collision.
            foreach (var egg in Object.FindObjectsOfType<EggCatchingEggComp>().Where(seen.Add))
            {
                var collider = egg.GetComponent<Collider2D>();
                if (egg.GetComponent<ECScoreGainEgg>()) caught++;
                // rotten++ == 0 holds only for the first rotten egg, which is caught and takes 5 s
                // off the clock; every later rotten egg goes to the floor.
                if (egg.GetComponent<ECEggRotten>() && rotten++ == 0)
                {
                    var before = scene.timerView.bufferSecond;
                    Physics2D.SendCollisionEnter(collider, basket.eggCollider);
                    Assert.Equal(before - 5, scene.timerView.bufferSecond, 1);
                }
                else if (egg.GetComponent<ECEggExplode>() || egg.GetComponent<ECEggRotten>())
                    Physics2D.SendCollisionEnter(collider, basement);
                else
                    Physics2D.SendCollisionEnter(collider, basket.eggCollider);
            }
            return starter.scorePanel != null;
        }, 9000));
        Assert.True(scene.gameEnd);
        Assert.False(scene.eggGenerator.generateFlag);
        Assert.Equal(10 * caught, RewardService.ins.buffer.score);
        Assert.Equal((10 * caught).ToString(), scene.uiHolder.scoreLabel.text);

        // Stars are the score over 500, capped at 3, and coins are the score over 250; for example
        // 110 caught eggs give 1100 points, 2 stars and 4 coins.
        var stars = Mathf.Min(10 * caught / 500, 3);
        Assert.True(stars > 0);
        Assert.Equal(stars, starter.scorePanel.headerView.starCount);
        Assert.Equal(" +" + 10 * caught / 250, starter.scorePanel.skillCoinView.newCountLabel.text);
        EngineHost.RunFrames(5);
        Assert.DoesNotContain(Object.FindObjectsOfType<EggCatchingEggComp>(), e => e.GetComponent<ECEggExplode>());
    }

    [Fact]
    public void ARoundUnder500PointsIsLostAndARestartedRoundCountsOnlyItsOwnScore()
    {
        var scene = StartRound();
        var starter = GameHost.Find<ValnoVo>();
        // 490 points give 490 / 500 = 0 stars, a loss, and 490 / 250 = 1 coin.
        RewardService.ins.AddScore(490);
        // Removing the whole 30 s ends the round at once.
        scene.timerView.SubractSeconds(30);
        Assert.True(EngineHost.RunUntil(() => starter.scorePanel != null, 10));
        Assert.Equal(0, starter.scorePanel.headerView.starCount);
        Assert.Equal(" +1", starter.scorePanel.skillCoinView.newCountLabel.text);

        starter.Restart();
        Assert.Equal(0, RewardService.ins.buffer.score);
        Assert.True(EngineHost.RunUntil(() => scene.eggGenerator.generateFlag && !scene.gameEnd, 300));
        // After the reset, 1100 points give 2 stars and 4 coins, counting none of the 490 from the
        // first round.
        RewardService.ins.AddScore(1100);
        scene.timerView.SubractSeconds(30);
        Assert.True(EngineHost.RunUntil(() => starter.scorePanel.headerView.starCount == 2, 10));
        Assert.Equal(" +4", starter.scorePanel.skillCoinView.newCountLabel.text);
    }
}
