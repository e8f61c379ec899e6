/*
 * Checks the parts a game scene shares: the in-game level window, the text notifier, score
 * indicators and the music toggle. The class is itself an LswListenerComp, so the window reports
 * the chosen level through OnLevelSelect into the chosen field. Every test starts at the map menu,
 * and the level-window and score tests also play level 0 so that a game scene is current.
 * Components come from GameHost and Facade or are made with Blank.SceneObject, and the tests drive
 * them with simulated clicks and frame steps while reading labels, tweens and audio state.
 */
using System.Collections.Generic;
using System.Linq;
using App.Dm;
using App.EvneMex;
using Assets.Scripts.App.Comp.SceneComp;
using Assets.Scripts.Games.Common.GameComps.Buttons;
using Assets.Scripts.Games.Common.GameComps.ScoreIndicator;
using Assets.Scripts.Games.Common.GameModel.LevelModel;
using Assets.Scripts.Games.Common.LevelSelectWindow;
using Assets.Scripts.Mdl.MusicBox;
using Assets.Scripts.Mdl.Media.Sound;
using Assets.Scripts.Mdl.Reward;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

// The shared parts a game scene holds: the in-game level window, the text notifier, score indicators, music toggle.
public class GameComponentTests : LswListenerComp
{
    /// <summary>
    /// Stays null until the window reports a choice, which lets the product-key path check that
    /// nothing was chosen.
    /// </summary>
    LevelItemModel chosen;
    public void OnLevelSelect(LevelItemModel levelModel) => chosen = levelModel;

    [Fact]
    public void TheInGameLevelWindowShowsLocksAndAnOpenLevelIsChosen()
    {
        GameHost.StartAtMapMenu();
        var dm = GameHost.OpenLevelMenu();
        GameHost.PlayLevel(0);
        // Locking stage 1 by hand puts a lock on a level that is inside the demo.
        dm.stageList[1].reg.locked = true;
        var med = GameHost.LevelSelectWindow();
        // The test instance itself is passed in as the window's listener.
        med.ShowWindow(this, SceneMediator.ins.currentSceneDm, dm);
        EngineHost.RunFrames(2);
        var window = med.windowViewRef;
        Assert.Single(window.pageList);
        var items = window.pageList[0].GetComponentsInChildren<LswMenuItemView>();
        Assert.Equal(5, items.Length);
        Assert.Equal("1", items[0].numText.text);
        Assert.False(items[0].lockLayer.activeSelf);
        Assert.True(items[4].lockLayer.activeSelf);
        // A locked item hides its number.
        Assert.False(items[4].numText.gameObject.activeSelf);

        // A locked level of the demo only shakes; one past the demo also asks for the product key.
        EventSystem.SimulateClick(items[1].gameObject);
        EngineHost.RunFrames(2);
        Assert.True(DOTween.IsTweening(items[1].lockLayer.transform.Find("lockIcon")));
        Assert.Null(SettingsHost.MessageText);
        EventSystem.SimulateClick(items[4].gameObject);
        EngineHost.RunFrames(2);
        Assert.Equal(LangDm.ins.Lcl("must_register_to_play_stage", "Bu Bölümü Oynayabilmek İçin Urün Anahtarı Girmelisiniz"), SettingsHost.MessageText);
        // Closing the message with its second button chooses no level.
        SettingsHost.ClickMessageButton(1);
        Assert.Null(chosen);

        EventSystem.SimulateClick(items[0].gameObject);
        Assert.Same(dm.stageList[0], chosen);
        Assert.Same(chosen, dm.currentLevel);
        EngineHost.RunFrames(40);
        // After 40 frames the window has been destroyed, and Unity's overloaded == makes a
        // destroyed object equal null.
        Assert.True(window == null);
    }

    [Fact]
    public void TheTextNotifierShowsQueuedTextsInTurnAndReportsTheEndOnce()
    {
        GameHost.StartAtMapMenu();
        var notifier = GameHost.TextNotifier();
        var shown = new List<string>();
        var ends = 0;
        // The texts are queued before the completion handler is set, and each one is shown for 1
        // second.
        foreach (var text in new[] { "3", "2", "1" }) notifier.AddText(text, 1f);
        notifier.onQueueCompleted = () => ends++;

        Assert.True(EngineHost.RunUntil(() =>
        {
            var text = notifier.currView?.targetLabel.text;
            // The label is sampled every frame, and a text is added only when it differs from the
            // last one recorded, so a text that stays up for several frames counts once.
            if (!string.IsNullOrEmpty(text) && shown.LastOrDefault() != text) shown.Add(text);
            return ends > 0;
        }, 150));
        Assert.Equal(new[] { "3", "2", "1" }, shown);
        Assert.Null(notifier.currView);
        // Thirty more frames show the end is reported only once.
        EngineHost.RunFrames(30);
        Assert.Equal(1, ends);
    }

    [Fact]
    public void ScoreIndicatorsCountUpToTheSessionScoreAndAGainTextFadesAway()
    {
        GameHost.StartAtMapMenu();
        GameHost.OpenLevelMenu();
        GameHost.PlayLevel(0);
        var indicator = Blank.SceneObject<ScoreIndicatorLabel>("scoreLabel");
        ((CompManager)SceneMediator.ins.sceneCompManager).RegisterView(indicator);
        EngineHost.RunFrame();
        RewardService.ins.AddScore(95);
        RewardService.ins.InitRewardViews();
        EngineHost.RunFrame();
        // One frame after the reward views start, the label reads 9 on its way up to 95; it has up
        // to 30 frames to get there.
        Assert.Equal("9", indicator.label.text);
        Assert.True(EngineHost.RunUntil(() => indicator.label.text == "95", 30));

        var gain = Blank.SceneObject<ScoreGain2DTextView>("gain");
        gain.SetScore(15);
        // The localized x_puan text has its _PUAN_ placeholder replaced by the score.
        Assert.Equal(LangDm.ins.Lcl("x_puan").Replace("_PUAN_", "15"), gain.textComp.text);
        EngineHost.RunFrames(30);
        // At 30 frames the text is still almost fully opaque; 35 frames later the view is
        // destroyed.
        Assert.True(gain.textComp.color.a > 0.9f);
        EngineHost.RunFrames(35);
        Assert.True(gain == null);
    }

    [Fact]
    public void TheMusicTogglePausesAndResumesTheMusicBox()
    {
        GameHost.StartAtMapMenu();
        var music = Facade.ins.GetMediator<MusicBoxMediator>();
        // Up to 300 frames are allowed for the music box to start playing.
        Assert.True(EngineHost.RunUntil(() => music.audioState?.Value == AudioState.Playing, 300));
        var toggle = Blank.SceneObject<MusicToggleButton>("musicToggle");
        // initialState is set before the frame in which the toggle starts up, so it starts on its
        // on image.
        toggle.initialState = true;
        var changes = new List<bool>();
        toggle.onToggleChanged += changes.Add;
        EngineHost.RunFrame();
        Assert.Same(toggle.onImage, toggle.img.sprite);

        EventSystem.SimulateClick(toggle.btn.gameObject);
        Assert.Equal(AudioState.Paused, music.audioState.Value);
        Assert.False(music.audioSourceRef.isPlaying);
        Assert.Same(toggle.offImage, toggle.img.sprite);
        EventSystem.SimulateClick(toggle.btn.gameObject);
        Assert.Equal(AudioState.Playing, music.audioState.Value);
        Assert.True(music.audioSourceRef.isPlaying);
        // There are three changes for two clicks: the first true arrives before any click.
        Assert.Equal(new[] { true, false, true }, changes);
    }
}
