using System.Linq;
using Assets.Scripts.Games.Okcu;
using UnityEngine;
using Xunit;

public class OkcuTests
{
    static OkcuGameManager Play(int level, out Assets.Scripts.Games.Common.ValnoVo starter, out OkcuGameDm dm)
    {
        Games14Host.Register();
        GameHost.StartAtMapMenu();
        dm = (OkcuGameDm)GameHost.OpenLevelMenu("okcu");
        starter = GameHost.PlayLevel(level, "okcu", () => GameHost.Find<Arrow>() != null && GameHost.Find<OkcuGameManager>().timerView.bufferSecond > 0);
        return OkcuGameManager.Instance;
    }

    // Each arrow pulled and shot into a ring scores its tag's points and sticks, a new arrow comes, and the time-out
    // ends the level with stars and coins from the score against the time (a 20 s dart board counts 50*20/4.5).
    [Fact]
    public void ArrowsShotIntoTheDartBoardScoreByRingUntilTheTimeRunsOut()
    {
        var game = Play(0, out var starter, out var dm);
        Assert.Equal(2, dm.stageList.Count);
        Assert.Equal(OkcuGameManager.OkcuLevelType.DartBoard, game.currentLevelType);
        var board = GameHost.Find<DartBoard>();
        var place = board.transform.position;

        foreach (var ring in new[] { "50p", "20p", "10p" })
        {
            var arrow = Games14Host.Shoot();
            Assert.Equal(new Vector2(15, 0), arrow.GetComponent<Rigidbody2D>().velocity);
            Games14Host.Meet(arrow, board.transform.Find(ring).gameObject);
            Assert.Equal(RigidbodyConstraints2D.FreezeAll, arrow.GetComponent<Rigidbody2D>().constraints);
            Assert.True(EngineHost.RunUntil(() => arrow == null && GameHost.Find<Bow>().currentArrow != null, 90));
        }
        Assert.Equal(80, game.score);
        Assert.Equal(3, game.totalArrowsShooted);
        Assert.NotEqual(place, board.transform.position);

        Assert.True(EngineHost.RunUntil(() => starter.scorePanel != null, 30 * 25));
        Assert.Equal("80", Games14Host.ShownScore(starter));
        Assert.Equal(2, starter.scorePanel.headerView.starCount);
        Assert.Equal(" +8", starter.scorePanel.skillCoinView.newCountLabel.text);
        Assert.False(dm.stageList[1].reg.locked);
    }

    // Balloons rise from below; an arrow through one pops it for 50 and flies on, and an arrow leaving the screen is
    // replaced. The balloon level counts 50*20/1.5 for its stars.
    [Fact]
    public void ArrowsPopRisingBalloonsAndALostArrowIsReplaced()
    {
        var game = Play(1, out var starter, out _);
        Assert.Equal(OkcuGameManager.OkcuLevelType.Balloons, game.currentLevelType);
        Assert.True(EngineHost.RunUntil(() => GameObject.FindGameObjectsWithTag("Balloons").Any(), 120));
        var balloon = GameObject.FindGameObjectsWithTag("Balloons").First();
        Assert.True(balloon.GetComponent<Rigidbody2D>().velocity.y > 0);

        var arrow = Games14Host.Shoot();
        Games14Host.Meet(arrow, balloon);
        Assert.True(balloon == null);
        Assert.Equal(50, game.score);
        Games14Host.Meet(arrow, GameObject.Find("DestroyerField"));
        Assert.True(arrow == null);
        Assert.NotNull(GameHost.Find<Bow>().currentArrow);

        Assert.True(EngineHost.RunUntil(() => starter.scorePanel != null, 30 * 25));
        Assert.Equal(1, starter.scorePanel.headerView.starCount);
        Assert.Equal(" +2", starter.scorePanel.skillCoinView.newCountLabel.text);
    }
}
