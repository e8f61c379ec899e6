/*
 * Plays round 0 of the farkBul game by tapping screen points and checks the end panel. Start
 * returns the play scene together with the game's model and the starter that shows the score
 * panel. Centre turns a part's rectangle into the screen point of its middle on the left picture.
 * One test finds every difference, and the other lets wrong taps run the clock out.
 */
using System.Linq;
using Assets.Scripts.Games.Common.GameScoreView;
using Assets.Scripts.Games.FarkBulmaca;
using Assets.Scripts.Games.FarkBulmaca.FBModel;
using Assets.Scripts.Games.FarkBulmaca.PlayObjects;
using UnityEngine;
using Xunit;

public class SpotTheDifferenceTests
{
    static FarkBulPlayScene Start(out FarkBulDm dm, out Assets.Scripts.Games.Common.ValnoVo starter)
    {
        starter = Games12Host.Play("farkBul", 0, out dm);
        return GameHost.Find<FarkBulPlayScene>();
    }

    // The centre of a part on the left picture (its lower-left corner at 100, 100 on the screen).
    static Vector2 Centre(FBPartModel part) => new Vector2(100 + part.x1 + part.width / 2f, 100 + part.y2 + part.height / 2f);

    [Fact]
    public void ATapOnEveryDifferenceOfTheRoundWinsItAndAWrongTapCostsFiveSeconds()
    {
        var scene = Start(out var dm, out var starter);
        var stage = dm.currentLevel;
        // The stage defines 7 parts, of which 6 are in play this round.
        Assert.Equal(7, stage.parts.Count);
        Assert.Equal(6, stage.currentParts.Count);
        // Each difference shows its filled patch on one picture only.
        Assert.All(stage.currentParts, p => Assert.Equal(1, new[] { scene.leftImg, scene.rightImg }
            .Count(v => v.partViewList.Single(pv => pv.model == p).image.sprite != null)));

        var before = scene.timerView.bufferSecond;
        // A tap that misses every difference.
        GameHost.ClickAt(new Vector2(390, 440));
        // The timer drops by the 5-second penalty plus the little time the tap's frames take.
        Assert.InRange(before - scene.timerView.bufferSecond, 5f, 5.2f);
        Assert.DoesNotContain(stage.currentParts, p => p.found);

        foreach (var part in stage.currentParts)
            GameHost.ClickAt(Centre(part));
        Assert.All(stage.currentParts, p => Assert.True(p.found));
        Assert.True(scene.gameEnd);
        Assert.True(EngineHost.RunUntil(() => starter.scorePanel != null, 60));

        var panel = starter.scorePanel;
        Assert.Equal(3, panel.headerView.starCount);
        // Remaining seconds times 0.6, rounded, for each of the 6 parts, plus 25 a part. For
        // example, 40 seconds left gives 24 × 6 + 150 = 294.
        var score = Mathf.Round(scene.timerView.bufferSecond * 0.6f) * 6 + 6 * 25;
        Assert.Equal(score.ToString(), panel.fieldsHolder.GetComponentsInChildren<GameScoreFieldLineGroup>().Single().valueField.text);
        // Six skill coins are awarded, shown as " +6".
        Assert.Equal(" +6", panel.skillCoinView.newCountLabel.text);
        // Winning the round unlocks the next stage.
        Assert.False(dm.stageList[1].reg.locked);
    }

    [Fact]
    public void WhenWrongTapsRunTheClockOutTheRoundIsLostWithStarsForThePartFound()
    {
        var scene = Start(out var dm, out var starter);
        var parts = dm.currentLevel.currentParts;
        GameHost.ClickAt(Centre(parts[0]));
        GameHost.ClickAt(Centre(parts[1]));
        // Twelve wrong taps at distinct points, y from 795 down to 784, each costing five seconds,
        // which is enough to end the round.
        for (var i = 0; i < 12; i++)
            GameHost.ClickAt(new Vector2(105, 795 - i));
        Assert.True(scene.gameEnd);
        Assert.True(EngineHost.RunUntil(() => starter.scorePanel != null, 90));

        // 2 of 6 found: ceil(3 * 2 / 6) stars; no time left, so only 25 a part found.
        var panel = starter.scorePanel;
        Assert.Equal(1, panel.headerView.starCount);
        Assert.Equal("50", panel.fieldsHolder.GetComponentsInChildren<GameScoreFieldLineGroup>().Single().valueField.text);
        // A lost round leaves the next stage locked.
        Assert.True(dm.stageList[1].reg.locked);
    }
}
