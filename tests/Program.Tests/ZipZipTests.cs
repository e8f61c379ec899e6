/*
 * Plays ZipZip levels through the engine host. StartLevel goes from the map menu, registers the
 * game, opens its level menu and plays level 0 until a PlayerController exists. It returns the
 * level data, the starter holding the score panel, the game manager and the player. Star finds a
 * star by type and HealthShown reads the health bar. One test wins a level and moves to the next;
 * the other empties the health and then lets the time run out.
 */
using System.Linq;
using App.EvneMex;
using Assets.Scripts.Games.Common;
using Assets.Scripts.Games.Common.GameModel;
using Assets.Scripts.Games.Common.GameScoreView;
using Assets.Scripts.Games.ZipZip;
using Assets.Scripts.Mdl.Media.Sound;
using UnityEngine;
using Xunit;

public class ZipZipTests
{
    static (ZipZipGameDm, ValnoVo, ZipZipGameManager, PlayerController) StartLevel()
    {
        GameHost.StartAtMapMenu();
        Games15Host.RegisterZipZip();
        GameHost.OpenLevelMenu("zipZip");
        var dm = (ZipZipGameDm)GameAbsDm.GetCurrent();
        // The wait ends only once the player object exists, since it comes up after the level
        // starts.
        var starter = GameHost.PlayLevel(0, "zipZip", () => GameHost.Find<PlayerController>() != null);
        return (dm, starter, ZipZipGameManager.Instance, GameHost.Find<PlayerController>());
    }

    static Stars Star(Stars.StarType type) => Object.FindObjectsOfType<Stars>().First(s => s.type == type);

    static string[] HealthShown(ZipZipGameManager game) =>
        game.healthBar.transform.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.name).ToArray();

    // The character steers toward the pointer, bounces off the ground, collects the coloured stars (10 each, a copy
    // flies to the counter), loses a health to the enemy and wins at the big star: 4 of the level's 6 stars give 2
    // stars, the coins are the time left in tenths plus the health left, the next level opens.
    [Fact]
    public void TheCharacterBouncesCollectsStarsIsHitAndWinsAtTheBigStar()
    {
        var (dm, starter, game, player) = StartLevel();
        // Limits are 30, 40 and 50 seconds; the first level's timer starts at 30.
        Assert.Equal(new[] { 30, 40, 50 }, dm.stageList.Select(l => l.timeLimit));
        Assert.Equal(30, game.timer.startSecond);
        Assert.Same(player.transform, game.followingCamera.Follow);
        Assert.Equal(new[] { "3" }, HealthShown(game));

        // Pointer placed (3, 3) up-right of the player; after 35 frames its up vector leans there,
        // both parts above 0.5.
        Input.SetMouse(Camera.main.WorldToScreenPoint(player.transform.position + new Vector3(3, 3)));
        EngineHost.RunFrames(35);
        Assert.True(player.transform.up.x > 0.5f && player.transform.up.y > 0.5f);
        var ground = GameObject.FindGameObjectWithTag("ZipZipGround");
        // Ground contact is sent both as a collision and as the feet trigger; the next frame
        // freezes the body.
        Physics2D.SendCollisionEnter(player.GetComponent<Collider2D>(), ground.GetComponent<Collider2D>());
        Games15Host.Touch(player, "feet", ground.transform);
        EngineHost.RunFrame();
        var body = player.GetComponent<Rigidbody2D>();
        Assert.Equal(RigidbodyConstraints2D.FreezeAll, body.constraints);
        EngineHost.RunFrames(25);
        // After 25 more frames the bounce gives an upward velocity of 3.1, releases the body and
        // plays effect1.
        Assert.Equal(3.1f, body.velocity.y);
        Assert.Equal(RigidbodyConstraints2D.None, body.constraints);
        Assert.Equal("effect1", GmEffectPlayer.ins.currEffectName);

        foreach (var type in new[] { Stars.StarType.Blue, Stars.StarType.Green, Stars.StarType.Orange, Stars.StarType.Yellow })
            Games15Host.Touch(player, "body", Star(type));
        // Four coloured stars at 10 each give 40 points and a count of 4.
        Assert.Equal(40, game.score);
        Assert.Equal("4", game.starsText.text);
        Assert.Equal(2, Object.FindObjectsOfType<CircleCollider2D>().Count(c => !c.enabled));
        Games15Host.Touch(player, "hitBox", Star(Stars.StarType.Enemy));
        // One enemy hit takes the health from 3 to 2 and plays the error tone.
        Assert.Equal(new[] { "2" }, HealthShown(game));
        Assert.Equal("error_tone_008_24926", GmEffectPlayer.ins.currEffectName);

        EngineHost.RunFrames(30);
        Games15Host.Touch(player, "body", Star(Stars.StarType.Big));
        Assert.True(game.gameOver);
        Assert.Equal(RigidbodyConstraints2D.FreezeAll, body.constraints);
        // Winning freezes the body; the score panel then appears within 30 frames.
        Assert.True(EngineHost.RunUntil(() => starter.scorePanel != null, 30));
        Assert.Equal("40", starter.scorePanel.fieldsHolder.GetComponentsInChildren<GameScoreFieldLineGroup>().Single().valueField.text);
        Assert.Equal(2, starter.scorePanel.headerView.starCount);
        // Coins are the time-left ratio times 10, truncated, plus the 2 health left; a ratio of
        // 0.73 gives 7 + 2 = " +9".
        Assert.Equal(" +" + ((int)(game.timer.progressRatio * 10) + 2), starter.scorePanel.skillCoinView.newCountLabel.text);
        // A win unlocks the second level (index 1).
        Assert.False(dm.stageList[1].reg.locked);

        // The next level starts from no score.
        EngineHost.RunFrames(30);
        UnityEngine.EventSystems.EventSystem.SimulateClick(starter.scorePanel.nextStageBtn.gameObject);
        // The next stage is index 1 with game over cleared.
        Assert.True(EngineHost.RunUntil(() => dm.currentLevel?.index == 1 && !game.gameOver, 60));
        Assert.Equal(0, game.score);
    }

    // Three enemy hits take every health (the bar shows none) but the level goes on; the time running out loses it.
    [Fact]
    public void NoHealthLeftDoesNotEndTheLevelTheTimeRunningOutLosesIt()
    {
        var (dm, starter, game, player) = StartLevel();
        for (var i = 0; i < 3; i++)
            Games15Host.Touch(player, "hitBox", Star(Stars.StarType.Enemy));
        Assert.Empty(HealthShown(game));
        EngineHost.RunFrames(30);
        Assert.False(game.gameOver);

        // The frame budget, 31 × 30, is sized from the level's 30-second limit.
        Assert.True(EngineHost.RunUntil(() => starter.scorePanel != null, 31 * 30));
        Assert.True(game.gameOver);
        // A loss hides the next-stage button and leaves the second level locked.
        Assert.False(starter.scorePanel.nextStageBtn.gameObject.activeSelf);
        Assert.True(dm.stageList[1].reg.locked);
    }
}
