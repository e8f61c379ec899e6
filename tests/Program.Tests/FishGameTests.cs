/*
 * Plays the hamHam fish game's first level through its real scene. Start registers the games,
 * fires the game start command from the map menu, then clicks the level window's item labelled
 * "1". Meet waits for an active fish of one kind and sends a 2D trigger between the collider of
 * the hero's current form and the fish's "renderer" collider, in place of a real collision. The
 * tests then read the level model's sub-stage, lives and score and the score panel held by the
 * ValnoVo component. The last test parses a level from XML alone to check its defaults, fish
 * counts and stage scores.
 */
using System.Linq;
using Assets.Scripts.Games.Common.GameScoreView;
using Assets.Scripts.Games.Common.LevelSelectWindow;
using Assets.Scripts.Games.HamHam;
using Assets.Scripts.Games.HamHam.gameModel;
using Assets.Scripts.Games.HamHam.hero;
using Assets.Scripts.Games.HamHam.playObjects;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class FishGameTests
{
    // The game scene up and its level window's first level (a demo level) chosen.
    static HamHamPlayScene Start()
    {
        Games12Host.Register();
        GameHost.StartAtMapMenu();
        App.EvneMex.Facade.ins.Fire(new Assets.Scripts.App.Commands.GameStartCommand { gameName = "hamHam" });
        Assert.True(NavApp.RunUntilScene("hamHam"));
        LswMenuItemView item = null;
        // The window's items are built over frames, so the item labelled "1" is polled for up to
        // 100 frames.
        Assert.True(EngineHost.RunUntil(() => (item = Object.FindObjectsOfType<LswMenuItemView>().FirstOrDefault(v => v.numText.text == "1")) != null, 100));
        EngineHost.RunFrames(30);
        EventSystem.SimulateClick(item.gameObject);
        var scene = GameHost.Find<HamHamPlayScene>();
        Assert.True(scene.isPlaying);
        return scene;
    }

    // The hero's current form meets a fish of the given kind: the engine sends the trigger to both colliders' objects.
    static void Meet(HamHamPlayScene scene, SeaAnimalName kind)
    {
        HamHamFishView fish = null;
        // Only fish active in the hierarchy count, and up to 600 frames are allowed for one of the
        // wanted kind to appear.
        Assert.True(EngineHost.RunUntil(() => (fish = Object.FindObjectsOfType<HamHamFishView>().FirstOrDefault(f => f.animalName == kind && f.gameObject.activeInHierarchy)) != null, 600));
        Physics2D.SendTriggerEnter(scene.hero.currentState.GetComponent<Collider2D>(), fish.transform.Find("renderer").GetComponent<Collider2D>());
    }

    [Fact]
    public void TheFishEatsSmallerFishGrowsThroughItsFormsAndWinsAtTheLevelsEndScore()
    {
        var scene = Start();
        var level = scene.gameDm.currentLevel;
        Assert.Equal((90, 1.25f, 10f), (level.endScore, level.fishRunRadius, level.speedScale));
        // At most ten yellow fish, stopping as soon as the sub-stage leaves 0; the bound keeps a
        // level that never advances from looping forever.
        for (var i = 0; i < 10 && level.subStageIndex.Value == 0; i++) Meet(scene, SeaAnimalName.YellowFish);
        Assert.Equal(1, scene.heroState);
        // Growing swaps the hero's form: the second state object is active and the first one is
        // hidden.
        Assert.True(scene.hero.stateList[1].gameObject.activeSelf && !scene.hero.stateList[0].gameObject.activeSelf);
        for (var i = 0; i < 10 && level.subStageIndex.Value == 1; i++) Meet(scene, SeaAnimalName.PurpleFish);
        Assert.Equal(2, scene.heroState);
        // Green fish are eaten until the level stops playing, which is the win.
        for (var i = 0; i < 10 && scene.isPlaying; i++) Meet(scene, SeaAnimalName.GreenFish);

        var starter = GameHost.Find<Assets.Scripts.Games.Common.ValnoVo>();
        Assert.True(EngineHost.RunUntil(() => starter.scorePanel != null, 10));
        var panel = starter.scorePanel;
        // The score can pass the end score of 90, because the last fish eaten may take it over.
        Assert.True(level.totalScore.Value >= 90);
        Assert.Equal(3, panel.headerView.starCount);
        Assert.Equal(level.totalScore.Value.ToString(), panel.fieldsHolder.GetComponentsInChildren<GameScoreFieldLineGroup>().Single().valueField.text);
        // The new skill coin label carries a leading space.
        Assert.Equal(" +3", panel.skillCoinView.newCountLabel.text);
        // Winning unlocks the second stage.
        Assert.False(scene.gameDm.stageList[1].reg.locked);
    }

    [Fact]
    public void ABiggerFishCostsALifeButNotWhileTheHeroBlinksAndTheLastLifeLosesTheLevel()
    {
        var scene = Start();
        var level = scene.gameDm.currentLevel;
        Meet(scene, SeaAnimalName.Shark);
        // One shark hit leaves two lives and sets the hero blinking.
        Assert.Equal(2, level.liveCount.Value);
        Assert.True(scene.hero.onPrefatorHitState);
        Meet(scene, SeaAnimalName.Shark);
        // A hit while blinking costs no life.
        Assert.Equal(2, level.liveCount.Value);
        Assert.True(EngineHost.RunUntil(() => !scene.hero.onPrefatorHitState, 120));
        Meet(scene, SeaAnimalName.Shark);
        Assert.True(EngineHost.RunUntil(() => !scene.hero.onPrefatorHitState, 120));
        // The yellow fish eaten here is the 10 points that the score panel shows after the loss.
        Meet(scene, SeaAnimalName.YellowFish);
        // This shark hit is the third one that costs a life, and it leaves zero lives, which ends
        // the level.
        Meet(scene, SeaAnimalName.Shark);

        Assert.Equal(0, level.liveCount.Value);
        Assert.False(scene.isPlaying);
        var panel = GameHost.Find<Assets.Scripts.Games.Common.ValnoVo>().scorePanel;
        Assert.Equal(0, panel.headerView.starCount);
        Assert.Equal("10", panel.fieldsHolder.GetComponentsInChildren<GameScoreFieldLineGroup>().Single().valueField.text);
        // A lost level leaves the second stage locked.
        Assert.True(scene.gameDm.stageList[1].reg.locked);
    }

    [Fact]
    public void ALevelsFirstStageHasAtLeastEighteenSmallFishAndItsSpeedDefaultsToTen()
    {
        GameHost.StartAtMapMenu();
        // Builds twelve tags, fishSpecie1A to fishSpecie4C, each with a count of 5.
        var counts = string.Concat(new[] { "A", "B", "C" }.SelectMany(d => Enumerable.Range(1, 4).Select(j => $"<fishSpecie{j}{d}>5</fishSpecie{j}{d}>")));
        var dm = new HamHamXmlParser().CreateDm(new TextAsset($"<levels><level><endScore>300</endScore><fishRunRadius>50</fishRunRadius>{counts}</level></levels>"));
        var level = dm.currentLevel;
        // The parsed radius is 1.5 even though the XML gives 50, and speedScale is 10 with no tag
        // for it.
        Assert.Equal((1.5f, 10f), (level.fishRunRadius, level.speedScale));
        // The first stage holds 18 red and yellow fish, although each tag gives only 5.
        Assert.Equal(18, level.subStages[0].fishCountMap[SeaAnimalName.RedFish] + level.subStages[0].fishCountMap[SeaAnimalName.YellowFish]);
        Assert.Equal(5, level.subStages[1].fishCountMap[SeaAnimalName.RedFish] + level.subStages[1].fishCountMap[SeaAnimalName.YellowFish]);
        // Only the prey a stage allows count towards its score: red and yellow first, then purple, then green.
        Assert.Equal(18 * 10 + level.subStages[0].fishCountMap[SeaAnimalName.RedFish] * 5, level.subStages[0].calcScore);
        // For example, if the second stage had 5 red fish it would score 5·5 + 5·10 + 5·20 = 175.
        Assert.Equal(level.subStages[1].fishCountMap[SeaAnimalName.RedFish] * 5 + 5 * 10 + 5 * 20, level.subStages[1].calcScore);
    }
}
