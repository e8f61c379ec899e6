/*
 * Plays the egg-shooter game's first level through the engine host. PlayFirstLevel walks from the
 * map menu to level 0 and waits until the chain holds two eggs. One test fires a same-coloured egg
 * from the turret and checks the insertion, explosion and win panel. The other lets the chain walk
 * the waypoints to the end and lose.
 */
using System;
using System.Linq;
using Assets.Scripts.Games.Batarya;
using Assets.Scripts.Games.Common;
using Assets.Scripts.Games.Common.GameScoreView;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class BataryaTests
{
    static ValnoVo PlayFirstLevel()
    {
        Games10Host.Register();
        GameHost.StartAtMapMenu();
        GameHost.OpenLevelMenu<BataryaGameDm>("batarya");
        // BallStream.Instance and its stream are null-checked, because they exist only once the
        // level has built the chain.
        return GameHost.PlayLevel(0, "batarya", () => BallStream.Instance?.stream?.Count == 2);
    }

    [Fact]
    public void AFiredEggJoinsTheChainThreeOfAColourExplodeAndAnEmptyChainWins()
    {
        var starter = PlayFirstLevel();
        var turret = GameHost.Find<Batarya>();
        // The turret has loaded its first egg and may fire.
        EngineHost.RunFrames(20);
        var colour = turret.ball.GetComponent<Ball>().type;
        // The level's eggs take random colours; here both are the turret's.
        foreach (var egg in BallStream.Instance.stream) egg.type = colour;

        // The button is down for one frame and then released; that press fires the loaded egg
        // toward the point.
        Input.SetMouse(new Vector3(100, 450, 0), 0, true);
        EngineHost.RunFrame();
        Input.SetMouse(new Vector3(100, 450, 0), 0, false);
        var fired = Object.FindObjectsOfType<Ball>().Single(b => b.throwable);
        Assert.Equal(colour, fired.type);
        // Firing gives the egg a speed above 9.
        Assert.True(fired.GetComponent<Rigidbody>().velocity.magnitude > 9);

        var front = BallStream.Instance.stream.Last.Value;
        // Hitting the chain's front egg takes the fired egg out of flight. It becomes the new Last
        // node of the linked list and takes the front egg's waypoint target.
        Physics.SendCollisionEnter(fired.GetComponent<Collider>(), front.GetComponent<Collider>());
        Assert.False(fired.throwable);
        Assert.Same(fired, BallStream.Instance.stream.Last.Value);
        Assert.Equal(front.targetIndex, fired.targetIndex);

        // Three eggs of one colour explode, which empties the chain and brings up the score panel
        // within 30 frames.
        Assert.True(EngineHost.RunUntil(() => starter.scorePanel != null, 30));
        Assert.Empty(BallStream.Instance.stream);
        var progress = BallStream.Instance.streamProgressRatio;
        var panel = starter.scorePanel;
        Assert.Equal("300", panel.fieldsHolder.GetComponentsInChildren<GameScoreFieldLineGroup>().Single().valueField.text);
        // With progress 0.25, for example, stars are ceil(0.75 * 3) = 3 and coins are 2 * (int)7.5
        // = 14, shown as " +14".
        Assert.Equal((int)Math.Ceiling((1 - progress) * 3), panel.headerView.starCount);
        Assert.Equal(" +" + 2 * (int)((1 - progress) * 10), panel.skillCoinView.newCountLabel.text);
        Assert.True(panel.nextStageBtn.gameObject.activeSelf);
    }

    [Fact]
    public void TheChainWalksTheWayPointsAndLosesWhenItReachesTheEnd()
    {
        var starter = PlayFirstLevel();
        var front = BallStream.Instance.stream.Last.Value;
        // The front egg reaches waypoint 1 within 60 frames and the last waypoint within 200,
        // which loses and stops the chain.
        Assert.True(EngineHost.RunUntil(() => front.targetIndex == 1, 60));
        Assert.True(EngineHost.RunUntil(() => starter.scorePanel != null, 200));
        Assert.Equal(WayPoint.points.Length - 1, front.targetIndex);
        Assert.False(starter.scorePanel.nextStageBtn.gameObject.activeSelf);
        Assert.Equal(0, starter.scorePanel.headerView.starCount);
        Assert.True(BallStream.Instance.pauseMoving);
    }
}
