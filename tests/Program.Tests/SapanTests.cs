using System.Linq;
using Assets.Scripts.Games.Common;
using Assets.Scripts.Games.Common.GameModel;
using Assets.Scripts.Games.Common.GameScoreView;
using Assets.Scripts.Games.Sapan;
using Assets.Scripts.Games.Sapan.GameModel;
using Assets.Scripts.Mdl.Media.Sound;
using UnityEngine;
using Xunit;

public class SapanTests
{
    static (SapanGameDm, ValnoVo, SapanGameManager) StartLevel()
    {
        GameHost.StartAtMapMenu();
        Games15Host.RegisterSapan();
        GameHost.OpenLevelMenu("sapan");
        var dm = (SapanGameDm)GameAbsDm.GetCurrent();
        var starter = GameHost.PlayLevel(0, "sapan", () => GameHost.Find<Crate>() != null);
        var game = SapanGameManager.Instance;
        // The first ball moves onto the slingshot in a second.
        EngineHost.RunFrames(35);
        return (dm, starter, game);
    }

    static string Score(ValnoVo starter) =>
        starter.scorePanel.fieldsHolder.GetComponentsInChildren<GameScoreFieldLineGroup>().Single().valueField.text;

    // One ball pulled and fired downs both crates: they report back with their sounds, and at the next two-second
    // check the level is won with 2 crates per ball (score 200, 3 stars, 10 coins), the next level unlocked.
    [Fact]
    public void ABallThatDownsEveryCrateWinsTheLevel()
    {
        var (dm, starter, game) = StartLevel();
        Assert.Equal(new[] { 60, 60, 90 }, dm.stageList.Select(l => l.time));
        Assert.Equal(60, game.timerView.startSecond);
        var crates = Object.FindObjectsOfType<Crate>();
        Assert.Equal(2, crates.Length);

        var ball = Games15Host.Shoot(game.sapanObj);
        Assert.True(ball.launched);
        Assert.True(ball.GetComponent<Rigidbody2D>().velocity.x > 0);
        Assert.False(game.sapanObj.transform.Find("Sapan_left").GetComponent<LineRenderer>().enabled);

        // The hit lands just after a check, once the ball has flown a second.
        EngineHost.RunFrames(35);
        Assert.True(EngineHost.RunUntil(() => game.isGameOverCheckPeriod > 1.5f, 100));
        Games15Host.Strike(ball, crates);
        Assert.Equal("Sapan_crateExplosion", GmEffectPlayer.ins.currEffectName);
        Assert.NotNull(GmEffectPlayer.ins.GetClip("Sapan_crateHit"));
        EngineHost.RunFrame();
        Assert.True(ball.disposed);
        Assert.Null(GameHost.Find<Crate>());

        Assert.True(EngineHost.RunUntil(() => starter.scorePanel != null, 90));
        Assert.Equal("200", Score(starter));
        Assert.Equal(3, starter.scorePanel.headerView.starCount);
        Assert.Equal(" +10", starter.scorePanel.skillCoinView.newCountLabel.text);
        Assert.False(dm.stageList[1].reg.locked);
    }

    // Both balls fired, one crate down: when the last ball comes to rest with a crate standing the level is lost;
    // half a crate per ball scores 0 and the next level stays locked.
    [Fact]
    public void TheLevelIsLostWhenTheBallsRunOutWithACrateStanding()
    {
        var (dm, starter, game) = StartLevel();
        var crates = Object.FindObjectsOfType<Crate>();

        var first = Games15Host.Shoot(game.sapanObj);
        EngineHost.RunFrames(35);
        Games15Host.Strike(first, crates[0]);
        // The next ball is put on the slingshot a second after the first one rests, and moves there in a second.
        EngineHost.RunFrames(70);
        var second = Games15Host.Shoot(game.sapanObj);
        Assert.NotSame(first, second);
        EngineHost.RunFrames(35);
        Games15Host.Strike(second);

        Assert.True(EngineHost.RunUntil(() => starter.scorePanel != null, 90));
        Assert.True(game.gameOver);
        Assert.False(starter.scorePanel.nextStageBtn.gameObject.activeSelf);
        Assert.Equal("0", Score(starter));
        Assert.True(dm.stageList[1].reg.locked);
        Assert.NotNull(crates[1]);
    }
}
