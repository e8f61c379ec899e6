/*
 * Exercises the shared game frame on the game that GameHost.Game names: its level menu, playing
 * and winning levels, the score panel, the demo lock, the level model's completion rules and the
 * backward timer. GameHost.CollectAll wins the current level, and after that the starter's
 * scorePanel holds the result window. Locks and stars live in each stage's reg entry and carry
 * over when the game is started again from the map menu. The completion test calls the level model
 * directly, with no scene play.
 */
using System.Linq;
using App.Dm;
using App.EvneMex;
using Assets.Scripts.Games.Common.GameComps.GameTimers;
using Assets.Scripts.Games.Common.GameMenu;
using Assets.Scripts.Games.Common.GameScoreView;
using Assets.Scripts.Mdl.IAP;
using Assets.Scripts.Mdl.Media.Sound;
using Assets.Scripts.Mdl.Reward;
using RewardDm;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class GameFrameworkTests
{
    public GameFrameworkTests() => TestApp.AsPlayer();

    [Fact]
    public void AGameStartsFromItsLevelMenuAndAWonLevelUnlocksTheNextAfterAReload()
    {
        GameHost.StartAtMapMenu();
        // The user's skill coin total and the game record's count are taken before any play, so
        // the test can compare the gains later.
        var total = RewardService.ins.commontEntity.GetCointCount(CoinType.Skill);
        var dm = GameHost.OpenLevelMenu();
        var record = CGReg.ins.currentGameReg.rewardEntity;
        var recorded = record.GetCointCount(CoinType.Skill);
        Assert.Equal(GameHost.Game, CGReg.ins.currentGameReg.gameName);
        Assert.Equal(5, dm.stageList.Count);
        // The menu spreads the five stages over two pages whose names start with page_.
        Assert.Equal(2, Object.FindObjectsOfType<GameLevelMenuPageView>().Count(p => p.name.StartsWith("page_")));

        var starter = GameHost.PlayLevel(0);
        Assert.Same(dm.stageList[0], dm.currentLevel);
        Assert.NotNull(GmEffectPlayer.ins);
        // Background music is given up to 30 frames to start.
        Assert.True(EngineHost.RunUntil(() => starter.GetComponentInChildren<BackgroundMusicPlayer>().GetComponent<AudioSource>()?.isPlaying == true, 30));

        GameHost.CollectAll();
        var panel = starter.scorePanel;
        Assert.NotNull(panel);
        Assert.Equal(3, panel.headerView.starCount);
        // A full win scores 200 with three stars and six new skill coins.
        Assert.Equal("200", panel.fieldsHolder.GetComponentsInChildren<GameScoreFieldLineGroup>().Single().valueField.text);
        Assert.Equal(" +6", panel.skillCoinView.newCountLabel.text);
        Assert.False(dm.stageList[1].reg.locked);

        // The window slides in; "next" closes it and plays level 2, whose win shows a new window with "menu".
        EngineHost.RunFrames(30);
        EventSystem.SimulateClick(panel.nextStageBtn.gameObject);
        // The panel compares equal to null once destroyed, which shows "next" closed it and moved
        // to level index 1.
        Assert.True(EngineHost.RunUntil(() => dm.currentLevel?.index == 1 && panel == null, 60));
        GameHost.CollectAll();
        Assert.NotSame(panel, starter.scorePanel);
        EngineHost.RunFrames(30);
        EventSystem.SimulateClick(starter.scorePanel.menuBtn.gameObject);
        Assert.True(NavApp.RunUntilScene("MapMenu"));
        // Both rounds' coins reached the game's record, as they reached the user's total.
        Assert.Equal(RewardService.ins.commontEntity.GetCointCount(CoinType.Skill) - total, record.GetCointCount(CoinType.Skill) - recorded);

        // Starting again from the map menu rebuilds the level menu, so the unlock and the stars
        // have to come from the stored reg entries.
        GameHost.StartAtMapMenu();
        dm = GameHost.OpenLevelMenu();
        Assert.False(GameHost.MenuItem(1).lockLayer.activeSelf);
        // The first item shows its right star because it won three.
        Assert.True(GameHost.MenuItem(0).starView.rightStar.gameObject.activeSelf);
        Assert.Equal(3, dm.stageList[0].reg.rewardEntity.starCount);
    }

    [Fact]
    public void LevelsPastTheDemoCountAreClosedAndALockedLevelOnlyShakes()
    {
        GameHost.StartAtMapMenu();
        var dm = GameHost.OpenLevelMenu();
        var demo = ResManager.ins.dm.sceneTree.GetGameGroup(GameHost.Game).guardedParams.demoContentCount;
        Assert.InRange(demo, 1, 4);
        // Only the stages below the demo count are accessible; with a demo count of 2 the list is
        // true, true, false, false, false.
        Assert.Equal(Enumerable.Range(0, 5).Select(i => i < demo), dm.stageList.Select(l => l.accessible));

        var item = GameHost.MenuItem(4);
        Assert.True(item.lockLayer.activeSelf);
        EventSystem.SimulateClick(item.gameObject);
        Assert.True(DOTween.IsTweening(item.lockLayer.transform.Find("lockIcon")));
        EngineHost.RunFrames(30);
        // A locked click stays on the level menu scene and sets no current level.
        Assert.Equal("ballBalanceLevelMenu", SceneMediator.ins.currentSceneDm.key);
        Assert.Null(dm.currentLevel);
    }

    [Fact]
    public void CompletingALevelUnlocksTheNextButTheLastOneWrapsWithoutUnlocking()
    {
        GameHost.StartAtMapMenu();
        var dm = GameHost.OpenLevelMenu();
        var first = dm.stageList[0].reg;
        first.locked = true;
        dm.SetCurrLevel(4);
        // The last level has no next level: completing it with 2 stars records the stars but
        // leaves the first level locked.
        dm.OnCurrentModelCompleted(2);
        Assert.True(first.locked);
        Assert.Equal(2, dm.stageList[4].reg.rewardEntity.starCount);
        first.locked = false;

        dm.SetCurrLevel(2);
        // Completing level 2 unlocks level 3, which SetNextLevelModel then returns.
        dm.OnCurrentModelCompleted(1);
        Assert.False(dm.stageList[3].reg.locked);
        Assert.Same(dm.stageList[3], dm.SetNextLevelModel());
    }

    /// <summary>
    /// Counts the timer's ticks and timeouts so the test can read them.
    /// </summary>
    class TimerListener : IGameTimerListener
    {
        public int ticks, timeOuts;
        public void Tick(float time) => ticks++;
        public void OnTimeOut() => timeOuts++;
    }

    [Fact]
    public void TheBackwardTimerWarnsBelowItsLimitAndTimesOutOnce()
    {
        GameHost.StartAtMapMenu();
        GameHost.OpenLevelMenu();
        GameHost.PlayLevel(0);
        var timer = Blank.SceneObject<GameBackwardTimerVertical>("timer");
        var clock = timer.clockIcon.gameObject.AddComponent<Animator>();
        var listener = new TimerListener();
        // The timer counts down from 3 seconds and warns once under 2.
        timer.startSecond = 3;
        timer.minWarningTime = 2;
        timer.RegisterListener(listener);

        EngineHost.RunFrames(15);
        Assert.False(clock.GetBool("shake"));
        EngineHost.RunFrames(20);
        // The clock's shake flag and the effect player turn on only after the warning point,
        // between frames 15 and 35.
        Assert.True(clock.GetBool("shake"));
        Assert.True(timer.GetComponentInChildren<GmEffectPlayer>().IsPlaying());
        Assert.Equal(0, listener.timeOuts);

        EngineHost.RunFrames(60);
        // Sixty more frames give exactly one timeout, a buffer at zero and at least one tick for
        // each second.
        Assert.Equal(1, listener.timeOuts);
        Assert.Equal(0f, timer.bufferSecond);
        Assert.True(listener.ticks >= 3);
    }
}
