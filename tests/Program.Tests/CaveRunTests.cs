using System.Linq;
using Assets.Scripts.Games.CaveRun;
using Assets.Scripts.Games.CaveRun.gameModel;
using Assets.Scripts.Games.CaveRun.gameWord;
using Assets.Scripts.Games.CaveRun.gameWord.collectable;
using Assets.Scripts.Games.CaveRun.gameWord.obstacles;
using UnityEngine;
using Xunit;

public class CaveRunTests
{
    static CaveRunPlayScene StartRun()
    {
        Games11Host.StartGame("magaradanKacis", "magaradanKacis", () => CaveRunPlayScene.ins.isPlaying && CaveRunPlayScene.ins.character.state == CaveRunCharState.Run);
        return CaveRunPlayScene.ins;
    }

    // A click: the button goes down, is held for the given frames, then comes up.
    static void Click(int holdFrames)
    {
        Input.SetMouse(new Vector3(800, 450), 0, true);
        EngineHost.RunFrames(1 + holdFrames);
        Input.SetMouse(new Vector3(800, 450), 0, false);
        EngineHost.RunFrame();
    }

    [Fact]
    public void TheRunnerRunsOnThePathJumpsOnAClickIsHitByObstaclesAndAFallIntoTheCaveRestartsTheRun()
    {
        var scene = StartRun();
        var ch = scene.character;
        var walkWay = scene.parallax.walkWay;
        Assert.Equal(3, walkWay.bundlePool.Count);
        Assert.All(walkWay.bundlePool, b => Assert.InRange(b.blocks.Count, 8, 13));
        Assert.Equal(1f, walkWay.currentBundle.blockWidth);
        Physics2D.SendCollisionEnter(ch.boxCollider, walkWay.currentBundle.boxCollider);

        // Running scores 10 a second and moves the path to the left.
        var x = walkWay.currentBundle.transform.position.x;
        EngineHost.RunFrames(30);
        Assert.InRange(scene.score.Value, 9.5f, 10.5f);
        Assert.Equal(((int)scene.score.Value).ToString(), scene.fixedUI.textLabel.text);
        Assert.True(walkWay.currentBundle.transform.position.x < x);

        // A click jumps; the body rises, falls (the engine's gravity) and lands back on the path running.
        Click(15);
        Assert.Equal(CaveRunCharState.Jump, ch.state);
        Assert.True(ch.rigidBody.velocity.y > 6.8f);
        ch.rigidBody.velocity = new Vector2(0, -1);
        EngineHost.RunFrame();
        Assert.Equal(CaveRunCharState.Jump, ch.state);
        ch.rigidBody.velocity = Vector2.zero;
        EngineHost.RunFrame();
        Assert.Equal(CaveRunCharState.Run, ch.state);

        // After five seconds new path blocks bring obstacles; one slows the runner, who cannot jump while hit.
        CaveRunObstacleComp obstacle = null;
        Assert.True(EngineHost.RunUntil(() => (obstacle = Object.FindObjectsOfType<CaveRunObstacleComp>().FirstOrDefault()) != null, 900));
        Physics2D.SendTriggerEnter(obstacle.GetComponent<Collider2D>(), ch.boxCollider);
        Assert.Equal(obstacle.switchState, ch.state);
        Click(0);
        Assert.Equal(obstacle.switchState, ch.state);
        var score = scene.score.Value;
        Assert.True(EngineHost.RunUntil(() => ch.state == CaveRunCharState.Run, 30));
        Assert.Equal(score, scene.score.Value);

        var coin = Object.FindObjectsOfType<CaveRunCollactableBase>().First();
        Physics2D.SendTriggerEnter(coin.GetComponent<Collider2D>(), ch.boxCollider);
        Assert.Equal(1, scene.collectedCoinCount.Value);

        // Off the end of a block bundle into a gap: the runner falls, cannot jump, and the cave floor ends the run.
        var under = walkWay.bundlePool[0];
        Physics2D.SendCollisionEnter(ch.boxCollider, under.boxCollider);
        Physics2D.SendCollisionExit(ch.boxCollider, under.boxCollider);
        Assert.Equal(CaveRunCharState.Fall, ch.state);
        Click(0);
        Assert.Equal(CaveRunCharState.Fall, ch.state);
        Physics2D.SendCollisionEnter(ch.boxCollider, GameObject.Find("caveFloor").GetComponent<Collider2D>());
        Assert.False(scene.isPlaying);

        // The run starts again from the top with a new path and a zero score.
        Assert.True(EngineHost.RunUntil(() => ch.state == CaveRunCharState.Idle, 90));
        Assert.Equal(scene.GetTopRightPos().y, ch.transform.position.y, 3);
        Assert.True(EngineHost.RunUntil(() => scene.isPlaying, 90));
        Assert.Equal(CaveRunCharState.Run, ch.state);
        Assert.True(scene.score.Value < 1);
    }

    [Fact]
    public void EveryThirtySecondsOfRunningIsANewStageAndEachNewPathBundleCarriesAnObstacle()
    {
        var scene = StartRun();
        Assert.Equal(1, scene.stageDm.stageIndex);
        EngineHost.RunFrames(31 * 30);
        Assert.Equal(2, scene.stageDm.stageIndex);
        Assert.InRange(scene.score.Value, 305f, 315f);
        var seen = Object.FindObjectsOfType<CaveRunPathBlockBundle>().Select(b => b.orderIndex).ToList();
        Assert.True(EngineHost.RunUntil(() => Object.FindObjectsOfType<CaveRunPathBlockBundle>().Any(b => !seen.Contains(b.orderIndex)), 300));
        var fresh = Object.FindObjectsOfType<CaveRunPathBlockBundle>().Where(b => !seen.Contains(b.orderIndex)).ToList();
        // One obstacle up to stage 2 (a random count from 1 below the stage number).
        Assert.All(fresh, b => Assert.Single(b.GetComponentsInChildren<CaveRunObstacleComp>()));
    }
}
