using System.Linq;
using App.EvneMex;
using App.EvneMex.ResDownloader;
using Assets.Scripts.App.Commands;
using Assets.Scripts.Games.Common;
using Assets.Scripts.Games.Common.GameScoreView;
using Assets.Scripts.Games.SearchPuzzle;
using Assets.Scripts.Games.SearchPuzzle.gameModel;
using Assets.Scripts.Mdl.Media.Sound;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class SearchPuzzleTests
{
    static (ValnoVo, SearchPuzzlePlayScene) StartGame()
    {
        GameHost.StartAtMapMenu();
        Games15Host.RegisterSearchPuzzle();
        Facade.ins.Fire(new GameStartCommand { gameName = "kelimeBulmaca" });
        Assert.True(NavApp.RunUntilScene("kelimeBulmaca"));
        var starter = GameHost.Find<ValnoVo>();
        var game = SearchPuzzlePlayScene.instance;
        Assert.True(EngineHost.RunUntil(() => starter.sharedBundle.currState == PostBundleState.Ready && game.gameDm?.gridDm != null, 100));
        Games15Host.LayOutGrid(game.gridView);
        return (starter, game);
    }

    static string Score(ValnoVo starter) =>
        starter.scorePanel.fieldsHolder.GetComponentsInChildren<GameScoreFieldLineGroup>().Single().valueField.text;

    // A 7x7 grid hides words of the Uzbek list, right or down at the first difficulty, its start cells tried in a
    // shuffled order. A drag that stops inside a word finds nothing; a drag from a word's first letter to its last,
    // either way, finds it and ticks it in the list; all found wins with 3 stars, 200 points and 10 coins.
    [Fact]
    public void DraggingOverEveryHiddenWordWinsTheGame()
    {
        var (starter, game) = StartGame();
        var grid = game.gameDm.gridDm;
        Assert.Equal(7, grid.charTable.GetLength(0));
        Assert.NotEqual(Enumerable.Range(0, 49), grid.indexArr);
        var words = grid.entityList;
        Assert.True(words.Count > 2);
        var uzbek = Games15Host.GameText("SearchPuzzle", "words_uz.xml").text;
        Assert.All(words, w => Assert.Contains("<word>" + w.wordText.text + "</word>", uzbek));
        Assert.All(words, w => Assert.Contains(w.direction, new[] { SPDirection.LeftToRight, SPDirection.TopToBottom }));
        Assert.All(words.SelectMany(w => w.letters), l => Assert.Equal(l.letter.ToString(), game.gridView.cells[l.rowIndex, l.colIndex].label.text));

        var longest = words.OrderByDescending(w => w.letterCount).First();
        Games15Host.DragLetters(game.gridView, longest.letters[0], longest.letters[longest.letterCount - 2]);
        Assert.False(longest.found);

        for (var i = 0; i < words.Count; i++)
        {
            var letters = words[i].letters;
            if (i % 2 == 0) Games15Host.DragLetters(game.gridView, letters.First(), letters.Last());
            else Games15Host.DragLetters(game.gridView, letters.Last(), letters.First());
            Assert.True(words[i].found);
        }
        Assert.All(game.listView.viewList, v => Assert.True(v.tickImg.gameObject.activeSelf));

        Assert.True(EngineHost.RunUntil(() => starter.scorePanel != null, 30));
        Assert.Equal("200", Score(starter));
        Assert.Equal(3, starter.scorePanel.headerView.starCount);
        Assert.Equal(" +10", starter.scorePanel.skillCoinView.newCountLabel.text);
    }

    // Words revealed by the hint button give no progress: one word found and the rest revealed ends the game lost,
    // with one star and a score of 200 per found share. The settings panel's third difficulty then builds a 9x9 grid.
    [Fact]
    public void HintsGiveNoProgressAndTheHardestDifficultyBuildsALargerGrid()
    {
        var (starter, game) = StartGame();
        var words = game.gameDm.gridDm.entityList;
        Games15Host.DragLetters(game.gridView, words[0].letters.First(), words[0].letters.Last());
        while (words.Any(w => !w.found))
            game.TickBtnAction();

        Assert.True(EngineHost.RunUntil(() => starter.scorePanel != null, 30));
        Assert.StartsWith("Kaybettin", GmEffectPlayer.ins.currEffectName);
        Assert.Equal(1, starter.scorePanel.headerView.starCount);
        Assert.Equal(200f / words.Count, float.Parse(Score(starter)), 2);

        game.OpenSettingsPanel();
        EventSystem.SimulateClick(game.settingsPanel.contentRect.Find("diff_3").gameObject);
        Assert.Equal(3, game.diff);
        Assert.Equal(9, game.gameDm.gridDm.charTable.GetLength(0));
        Assert.Equal(81, game.gridView.cells.Length);
    }
}
