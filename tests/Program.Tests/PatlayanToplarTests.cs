using System;
using System.Linq;
using Assets.Scripts.Games.PatlayanToplar;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class PatlayanToplarTests
{
    // Clicks pop groups of two or more (+25 for each ball beside the clicked one) until no pair is left; the code
    // then ends the game as a loss, with coins for the score.
    [Fact]
    public void ClickingSameColourGroupsPopsThemUntilNoPairIsLeft()
    {
        var game = Games14Host.PlayBalls(out var starter);
        Assert.False(game.settingsPanel.IsOpen);
        Assert.Equal(30, Object.FindObjectsOfType<Tile>().Length);

        while (starter.scorePanel == null)
        {
            var tiles = Object.FindObjectsOfType<Tile>();
            int score = game.score;
            tiles.First(Games14Host.HasPair).SendMessage("OnMouseDown");
            EngineHost.RunFrame();
            Assert.Equal(score + 25 * (tiles.Length - Object.FindObjectsOfType<Tile>().Length - 1), game.score);
        }
        Assert.DoesNotContain(Object.FindObjectsOfType<Tile>(), Games14Host.HasPair);
        Assert.Equal(game.score.ToString(), Games14Host.ShownScore(starter));
        Assert.Equal(" +" + (int)Math.Ceiling(game.score / 200f), starter.scorePanel.skillCoinView.newCountLabel.text);
    }

    // A lone ball does not pop; a popped group lets the balls above fall and an emptied column is closed from the right.
    [Fact]
    public void BallsAboveFallAndAnEmptyColumnIsClosed()
    {
        var game = Games14Host.PlayBalls(out _);
        var board = BoardManager.Instance.board;
        var corner = board[0, 0].transform.position;
        foreach (var tile in board)
            tile.color = (tile.x + tile.y) % 2 == 0 ? Tile.TileColor.Green : Tile.TileColor.Yellow;
        for (var y = 0; y < 5; y++) board[0, y].color = Tile.TileColor.Red;
        board[1, 0].color = Tile.TileColor.Red;
        var fallen = board[1, 1];

        board[3, 3].SendMessage("OnMouseDown");
        Assert.Equal(0, game.score);
        Assert.Equal(30, board.Cast<Tile>().Count(t => t != null));

        board[0, 0].SendMessage("OnMouseDown");
        EngineHost.RunFrame();
        Assert.Equal(125, game.score);
        Assert.Same(fallen, board[0, 0]);
        Assert.Equal((0, 0), (fallen.x, fallen.y));
        Assert.Equal(corner, fallen.transform.position);
        Assert.Equal(24, board.Cast<Tile>().Count(t => t != null));
        Assert.All(Enumerable.Range(0, 5).Select(y => board[5, y]), Assert.Null);
    }
}
