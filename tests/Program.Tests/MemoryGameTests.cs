/*
 * Tests the memory card game, both through a played level and through the stage model alone. Cards
 * finds the card views that belong to a pair. Clicks go through Games12Host, and frames are run
 * for card flips and the score panel. The theory builds a stage with eight card kinds and checks
 * the grid size and the deal chosen for each difficulty.
 */
using System.Linq;
using Assets.Scripts.Games.Common.GameScoreView;
using Assets.Scripts.Games.Hafiza.HafizaModel;
using Assets.Scripts.Games.Hafiza.PlayObjests;
using UnityEngine;
using Xunit;

public class MemoryGameTests
{
    static HafizaCardView[] Cards() => Object.FindObjectsOfType<HafizaCardView>().Where(c => c.pair != null).ToArray();

    [Fact]
    public void TheCardsAreDealtAndAWrongPairTurnsBackWhileMatchedPairsWinTheLevel()
    {
        var starter = Games12Host.Play<HafizaDm>("hafiza", 0, out var dm);
        Assert.Equal(3, dm.stageList.Count);
        Assert.Equal("meva", dm.stageList[0].category.key);

        // Difficulty 1 deals three pairs on a 2x3 grid, each card on its own cell, face down.
        var cards = Cards();
        Assert.Equal(6, cards.Length);
        // Six distinct row-and-column pairs mean no two cards share a cell.
        Assert.Equal(6, cards.Select(c => (c.model.rowIndex, c.model.colIndex)).Distinct().Count());
        // Each card's sibling is the other card of the same pair.
        Assert.All(cards, c => Assert.Same(c.pair, c.sibling.pair));
        Assert.All(cards, c => Assert.True(c.backImage.gameObject.activeSelf));

        var first = cards[0];
        var wrong = cards.First(c => c.pair != first.pair);
        Games12Host.Click(first);
        Games12Host.Click(wrong);
        EngineHost.RunFrames(90);
        // After 90 frames, a mismatched pair has closed again.
        Assert.False(first.isOpen || wrong.isOpen);
        Assert.True(first.backImage.gameObject.activeSelf);

        // Grouping by pair gives both cards of each pair to click.
        foreach (var pair in cards.GroupBy(c => c.pair))
        {
            Games12Host.Click(pair.First());
            Games12Host.Click(pair.Last());
            Assert.True(EngineHost.RunUntil(() => pair.Key.state == HafizaCardPairState.Found, 100));
        }
        Assert.True(EngineHost.RunUntil(() => starter.scorePanel != null, 60));

        // One mistake: 100 / 2 * difficulty 1 * 100; coins 10 + round(0.5) - round(2 / 3).
        var panel = starter.scorePanel;
        Assert.Equal(3, panel.headerView.starCount);
        Assert.Equal("5000", panel.fieldsHolder.GetComponentsInChildren<GameScoreFieldLineGroup>().Single().valueField.text);
        Assert.Equal(" +9", panel.skillCoinView.newCountLabel.text);
        // Winning the level unlocks the next stage.
        Assert.False(dm.stageList[1].reg.locked);
    }

    [Fact]
    public void ATapWhileAWrongPairIsOpenTurnsItBackAtOnceAndCountsTheMistake()
    {
        Games12Host.Play<HafizaDm>("hafiza", 0, out _);
        var cards = Cards();
        var first = cards[0];
        var wrong = cards.First(c => c.pair != first.pair);
        var third = cards.First(c => c != first && c != wrong);
        Games12Host.Click(first);
        Games12Host.Click(wrong);
        Games12Host.Click(third);
        Assert.False(first.isOpen || wrong.isOpen || third.isOpen);
        // The play scene's count of wrong clicks is private, so it is read by reflection. Two are
        // expected after the tap on the third card.
        Assert.Equal(2, (int)typeof(Assets.Scripts.Games.Hafiza.HafizaPlayScene)
            .GetField("wrongClickCount", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
            .GetValue(GameHost.Find<Assets.Scripts.Games.Hafiza.HafizaPlayScene>()));
    }

    [Theory]
    [InlineData(1, 0, 0, 2, 3, 6)]
    [InlineData(2, 0, 0, 3, 4, 12)]
    [InlineData(3, 3, 3, 3, 3, 8)]
    public void TheDifficultySetsTheGridAndEveryPairIsDealtTwice(int difficulty, int rows, int cols, int expRows, int expCols, int cards)
    {
        // With no rows or columns given, difficulty 1 gets a 2 by 3 grid (6 cards) and difficulty
        // 2 gets 3 by 4 (12 cards). A 3 by 3 grid has 9 cells, but cards come in pairs, so 8 are
        // dealt and one cell stays empty.
        var category = new HafizaCardCategory();
        for (var i = 0; i < 8; i++) category.cardList.Add(new HafizaCardVM { key = "k" + i, imgName = "i" + i });
        var stage = new HafizaStageModel { category = category, difficulty = difficulty, rowCount = rows, colCount = cols };
        stage.PrepareStage();
        Assert.Equal((expRows, expCols), (stage.rowCount, stage.colCount));
        Assert.Equal(cards, stage.cardVmList.Count);
        Assert.All(stage.cardPairList, p => Assert.Equal(p.card_0.imgName, p.card_1.imgName));
        Assert.Equal(cards, stage.cardVmList.Select(c => (c.rowIndex, c.colIndex)).Distinct().Count());
        // Marking one pair found lowers the remaining count by one.
        stage.cardPairList[0].state = HafizaCardPairState.Found;
        Assert.Equal(stage.cardPairList.Count - 1, stage.RemainingPairCount());
    }
}
