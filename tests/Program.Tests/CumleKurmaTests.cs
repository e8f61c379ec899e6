using System.Linq;
using App.EvneMex;
using Assets.Scripts.App.Commands;
using Assets.Scripts.Games.cumleKurma;
using Assets.Scripts.Games.cumleKurma.gameObjects;
using Assets.Scripts.Mdl.Media.Sound;
using Assets.Scripts.Mdl.Reward;
using RewardDm;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class CumleKurmaTests
{
    const float Slot = 108; // a tile's width and the padding between tiles

    static CumleKurmaPlayScene StartGame()
    {
        GameHost.StartAtMapMenu();
        Games15Host.RegisterCumleKurma();
        Facade.ins.Fire(new GameStartCommand { gameName = "cumleKurma" });
        Assert.True(NavApp.RunUntilScene("cumleKurma"));
        var game = GameHost.Find<CumleKurmaPlayScene>();
        EngineHost.RunFrames(30);
        return game;
    }

    static string Sentence(CumleKurmaPlayScene game) =>
        string.Join(" ", game.wordContainer.wordViewList.OrderBy(t => t.correctIndex).Select(t => t.model.word));

    static CumleKurmaWordView TileAt(CumleKurmaPlayScene game, int slot) =>
        game.wordContainer.wordViewList.Single(t => t.orderIndex == slot);

    // An Uzbek sentence of the first difficulty comes as shuffled word tiles and a 40 s timer. A tile let go where the
    // order is still wrong changes nothing; dragging each word into its slot builds the sentence, which completes the
    // question: its sentence shows in the info panel, the tiles lock, the next-question layer shows, info coins are
    // paid (2 per difficulty plus the time share).
    [Fact]
    public void DraggingTheWordTilesIntoTheirSlotsBuildsTheSentence()
    {
        var game = StartGame();
        var question = Sentence(game);
        Assert.Contains("\"" + question + "\"", game.jsonData_uz.text);
        Assert.Contains(game.wordContainer.wordViewList, t => t.orderIndex != t.correctIndex);
        Assert.Equal(40f, game.timerView.startSecond);
        var coins = RewardService.ins.commontEntity.GetCointCount(CoinType.Info);

        Games15Host.DragTile(TileAt(game, 0), 0);
        EngineHost.RunFrames(20);
        Assert.False(CumleKurmaPlayScene.lockWordInteraction);
        Assert.False(game.nextQuestionBtnLayer.gameObject.activeSelf);

        var tiles = game.wordContainer.wordViewList;
        for (var k = 0; k < tiles.Count; k++)
        {
            var tile = tiles.Single(t => t.correctIndex == k);
            if (tile.orderIndex > k) Games15Host.DragTile(tile, -(tile.orderIndex - k) * Slot);
            EngineHost.RunFrames(20);
            Assert.Equal(k, tile.orderIndex);
        }

        Assert.True(CumleKurmaPlayScene.lockWordInteraction);
        Assert.True(game.nextQuestionBtnLayer.gameObject.activeSelf);
        Assert.Equal(question, game.infoContainer.textField.text);
        Assert.Equal("levelCompleted", GmEffectPlayer.ins.currEffectName);
        Assert.Equal(coins + 2 + (int)(4 * game.timerView.progressRatio), RewardService.ins.commontEntity.GetCointCount(CoinType.Info));
    }

    // A new question deals another sentence; its time running out shows the answer (the tiles move to their
    // right places) and locks them. The settings panel's second difficulty deals longer sentences with 80 s, and a
    // category button keeps the questions to that category.
    [Fact]
    public void TimeOutShowsTheAnswerAndTheSettingsChooseDifficultyAndCategory()
    {
        var game = StartGame();
        var first = Sentence(game);
        game.NewQuestionAction();
        EngineHost.RunFrames(30);
        Assert.NotEqual(first, Sentence(game));

        Assert.True(EngineHost.RunUntil(() => CumleKurmaPlayScene.lockWordInteraction, 41 * 30));
        EngineHost.RunFrames(20);
        Assert.All(game.wordContainer.wordViewList, t => Assert.Equal(t.correctIndex * Slot, t.rectTr.anchoredPosition.x, 1));
        Assert.True(game.infoContainer.gameObject.activeSelf);
        var tile = TileAt(game, 0);
        Games15Host.DragTile(tile, Slot);
        Assert.Equal(0, tile.orderIndex);

        // The settings panel set up its difficulty buttons (named diff_N) among its category buttons without an error.
        Assert.DoesNotContain(TestApp.Log, m => m.Contains(nameof(CumleKurmaSettingsPanel) + ".InitPanel"));
        game.OpenSettingsPanel();
        EventSystem.SimulateClick(game.settingsPanel.contentRect.Find("diff_2").gameObject);
        Assert.Equal(2, game.levelMng.diff);
        Assert.Equal(80f, game.timerView.startSecond);
        Assert.True(game.wordContainer.wordViewList.Count >= 5);

        EngineHost.RunFrames(40);
        game.OpenSettingsPanel();
        var categories = game.settingsPanel.contentRect.GetComponentsInChildren<Button>().Where(b => !b.name.StartsWith("diff_")).ToArray();
        Assert.Equal(new[] { "OILA", "TABIAT" }, categories.Select(b => b.GetComponentInChildren<Text>().text));
        EventSystem.SimulateClick(categories[1].gameObject);
        for (var i = 0; i < 3; i++)
        {
            Assert.Equal("Bahorda dalalarda rang barang gullar ochiladi", Sentence(game));
            game.NewQuestionAction();
        }

        // A difficulty without sentences of its own draws from the category's sentences of the other difficulties.
        EngineHost.RunFrames(40);
        game.OpenSettingsPanel();
        EventSystem.SimulateClick(game.settingsPanel.contentRect.Find("diff_3").gameObject);
        Assert.Equal(3, game.levelMng.diff);
        Assert.DoesNotContain(TestApp.Log, m => m.Contains("Exception"));
    }
}
