/*
 * Starts the snowball game and follows a round to its end. ScoreValue parses the on-screen score
 * label, so each score check goes through what is shown. The first test hits characters: each hit
 * scores and some refund balls, and fifteen hits end in a one-star win. The second test only
 * misses, with a double tap inside the throw guard, until the balls run out and the game is lost.
 */
using Assets.Scripts.Games.KarTopu;
using Assets.Scripts.Mdl.Media.Sound;
using UnityEngine;
using Xunit;

public class KarTopuTests
{
    static int ScoreValue(KarTopuPlayScene scene) => int.Parse(scene.scoreLabel.text);

    [Fact]
    public void HitsOnReadyCharactersScoreAndRefundBallsAndMoreThanTwelveWin()
    {
        var starter = Games13Host.StartGame("karTopu", "karTopu");
        var scene = GameHost.Find<KarTopuPlayScene>();
        Assert.Equal(KarTopuPlayScene.INITIAL_BALL_COUNT, scene.ballIndicator.ballCount);

        for (var i = 0; i < 3; i++)
            Games13Host.HitACharacter(scene);
        // Each hit is worth 10.
        Assert.Equal(30, ScoreValue(scene));
        // Three throws cost 3 balls and the three hits refund 1. After fifteen hits the count is
        // 25-15+5, one refund per three hits.
        Assert.Equal(25 - 3 + 1, scene.ballIndicator.ballCount);

        for (var i = 3; i < 15; i++)
            Games13Host.HitACharacter(scene);
        Assert.Equal(25 - 15 + 5, scene.ballIndicator.ballCount);
        // The balls left are thrown at an empty spot until play stops.
        while (scene.isPlaying)
            GameHost.ClickAt(new Vector3(5, 5, 0));
        Assert.True(EngineHost.RunUntil(() => starter.scorePanel != null, 60));
        Assert.Equal(0, scene.ballIndicator.ballCount);
        // 15 hits × 10 = 150; the misses add nothing.
        Assert.Equal(150, ScoreValue(scene));
        Assert.Equal("Kazandin", GmEffectPlayer.ins.currEffectName);
        Assert.Equal(1, starter.scorePanel.headerView.starCount);
        Assert.Equal(" +3", starter.scorePanel.skillCoinView.newCountLabel.text);
    }

    [Fact]
    public void ThrowsThatMissEndTheGameLostWhenTheBallsRunOut()
    {
        var starter = Games13Host.StartGame("karTopu", "karTopu");
        var scene = GameHost.Find<KarTopuPlayScene>();
        // A second tap within 0.4 s throws nothing.
        GameHost.ClickAt(new Vector3(5, 5, 0));
        GameHost.ClickAt(new Vector3(5, 5, 0));
        Assert.Equal(KarTopuPlayScene.INITIAL_BALL_COUNT - 1, scene.ballIndicator.ballCount);
        // Runs 12 frames after each throw before the next tap.
        EngineHost.RunFrames(12);
        for (var i = 1; i < KarTopuPlayScene.INITIAL_BALL_COUNT; i++)
        {
            GameHost.ClickAt(new Vector3(5, 5, 0));
            EngineHost.RunFrames(12);
        }
        // Using every ball with no hit stops play.
        Assert.False(scene.isPlaying);
        Assert.True(EngineHost.RunUntil(() => starter.scorePanel != null, 60));
        Assert.Equal("Kaybettin", GmEffectPlayer.ins.currEffectName);
        Assert.Equal(0, ScoreValue(scene));
        Assert.Equal(0, starter.scorePanel.headerView.starCount);
    }
}
