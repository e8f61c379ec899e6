using System.Linq;
using Assets.Scripts.Games.Common;
using Assets.Scripts.Games.Common.GameModel;
using Assets.Scripts.Games.Crossword;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class CrosswordTests
{
    static CrosswordGameManager PlayLevel(int index)
    {
        Games11Host.StartGame("crossword", "crosswordLevelMenu");
        EventSystem.SimulateClick(GameHost.MenuItem(index).gameObject);
        Assert.True(NavApp.RunUntilScene("crossword"));
        var game = CrosswordGameManager.Instance;
        Assert.True(EngineHost.RunUntil(() => game.boardManager && game.boardManager.focusedWord, 30));
        return game;
    }

    // The finger goes down on the word's first letter in the ring, through the others, and up.
    static void Link(WordLinkerUI ring, string word)
    {
        var data = new PointerEventData(EventSystem.current);
        WordLinkerLetterUI Letter(char c) => ring.letterViews.First(l => l.letter == c);
        ExecuteEvents.Execute(Letter(word[0]).gameObject, data, ExecuteEvents.pointerDownHandler);
        foreach (var c in word.Skip(1))
            ExecuteEvents.Execute(Letter(c).gameObject, data, ExecuteEvents.pointerEnterHandler);
        ExecuteEvents.Execute(Letter(word.Last()).gameObject, data, ExecuteEvents.pointerUpHandler);
    }

    [Fact]
    public void LinkingTheRingLettersFillsEachWordAndTheFullBoardWinsInfoCoinsAndTheNextLevel()
    {
        Random.InitState(11);
        var game = PlayLevel(0);
        var dm = (CrosswordGameDm)GameAbsDm.GetCurrent();
        Assert.Equal(App.Dm.AlcLang.uz, game.gameLang);
        Assert.Equal(3, dm.stageList.Count);
        var board = game.boardManager;
        Assert.True(dm.stageList[1].reg.locked);
        // Up to 2 easy and 1 medium word of the Uzbek list, each crossing another.
        Assert.InRange(board.wordsOnBoard.Count, 2, 3);
        Assert.All(board.wordsOnBoard, w => Assert.Contains(dm.wordSource, n => n.word == w.word && n.diff != WordDifficulty.Hard));
        Assert.All(board.wordsOnBoard, w => Assert.Contains(w.tiles, t => t.intersectedTile?.letter == t.letter));

        // The focused word's clue and letters are offered; a wrong word is marked wrong.
        var first = board.focusedWord;
        Assert.Equal(first.word.info, game.questionTextView.text);
        Assert.Equal(7, game.wordLinker.letterViews.Count);
        Assert.All(first.word.word, c => Assert.Contains(game.wordLinker.letterViews, l => l.letter == c));
        var wrong = new string(first.word.word.Reverse().ToArray());
        Link(game.wordLinker, wrong == first.word.word ? first.word.word.Substring(1) : wrong);
        Assert.Equal(WordView.WordViewState.WronglyFilled, first.state);

        // Each right word is marked and the next takes the focus; the last is typed on the keyboard, a letter a frame.
        var starter = GameHost.Find<ValnoVo>();
        while (starter.scorePanel == null)
        {
            var word = board.focusedWord;
            if (board.wordsOnBoard.Count(w => w.view.IsFillable()) > 1)
                Link(game.wordLinker, word.word.word);
            else
                foreach (var c in word.word.word.ToLowerInvariant())
                {
                    Input.TypeText(c.ToString());
                    EngineHost.RunFrame();
                }
            Assert.Equal(WordView.WordViewState.CorrectlyFilled, word.state);
            Assert.All(word.tileViews, t => Assert.True(t.IsCorrect()));
            Assert.True(EngineHost.RunUntil(() => board.focusedWord != word || starter.scorePanel != null, 120));
        }

        // 2 easy and 1 medium word: 40 points, 4 info coins, 3 stars, level 2 open.
        Assert.Equal(3, starter.scorePanel.headerView.starCount);
        Assert.Equal("40", starter.scorePanel.fieldsHolder.GetComponentsInChildren<Assets.Scripts.Games.Common.GameScoreView.GameScoreFieldLineGroup>().Single().valueField.text);
        Assert.Equal(" +4", starter.scorePanel.infoCoinView.newCountLabel.text);
        Assert.False(dm.stageList[1].reg.locked);
    }
}
