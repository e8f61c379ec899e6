using System.Linq;
using App.Dm;
using App.EvneMex;
using Assets.Scripts.Mdl.Media.Sound;
using Assets.Scripts.Mdl.MusicBox;
using Assets.Scripts.Mdl.MusicBox.MBUI;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class MusicAndSoundTests
{
    // A fresh start: a scene change unloads the music bundle under the running music box (see the note).
    static LmsMapMenu StartMap()
    {
        TestApp.Start();
        Assert.True(NavApp.RunUntilScene("MapMenu"));
        return (LmsMapMenu)SceneMediator.ins.currMainNode;
    }

    [Fact]
    public void TheMusicBoxAutoStartsGoesOnAtAClipsEndPausesAroundAGameAndPlaysAListedTrack()
    {
        var menu = StartMap();
        var box = Facade.ins.GetMediator<MusicBoxMediator>();
        Assert.True(EngineHost.RunUntil(() => box.audioState.Value == AudioState.Playing, 100));
        var first = box.fileIndex;
        Assert.Equal("mb_track_" + (first + 1), box.audioSourceRef.clip.name);

        // The short track ends and the next one plays.
        Assert.True(EngineHost.RunUntil(() => box.fileIndex == (first + 1) % 3 && box.audioState.Value == AudioState.Playing, 200));

        box.PauseClickAction();
        Assert.Equal(AudioState.Paused, box.audioState.Value);
        Assert.False(box.audioSourceRef.isPlaying);
        box.ResumeClickAction();
        Assert.True(box.audioSourceRef.isPlaying);

        // A change to a game scene pauses the music; the map's view brings it back. (Called as the scene change
        // calls it: in a real change the scene's bundle clean-up also unloads the music bundle, see the note.)
        var map = SceneMediator.ins.currentSceneDm;
        Assert.True(EngineHost.RunUntil(() => box.audioState.Value == AudioState.Playing && box.audioSourceRef.time < 0.5f, 200));
        box.SceneWillChange(ResManager.ins.dm.sceneTree.GetGameGroup(GameHost.Game).sceneList[0], map);
        Assert.Equal(AudioState.Paused, box.audioState.Value);
        box.SetPlayerView(menu.musicBoxPrefab);
        Assert.Equal(AudioState.Playing, box.audioState.Value);

        // The panel lists the three tracks; a click on one plays it.
        box.ShowView();
        var view = box.GetView();
        var items = view.scollContent.GetComponentsInChildren<MusicBoxListItem>();
        Assert.Equal(new[] { "Birinchi qo'shiq", "Ikkinchi qo'shiq", "Uchinchi qo'shiq" }, items.Select(i => i.dm.Title));
        EventSystem.SimulateClick(items[2].gameObject);
        Assert.Equal(2, box.fileIndex);
        view.ClosePanel(false);
        Assert.True(EngineHost.RunUntil(() => box.audioSourceRef.clip.name == "mb_track_3" && box.audioState.Value == AudioState.Playing, 100));
    }

    [Fact]
    public void WithAutoStartOffTheMusicBoxWaitsForThePlayButton()
    {
        StartMap();
        CookieHelper.appCookie.musicBoxAutoStartOn = false;
        AlcCookies.ins.SaveData(CookieHelper.appCookie);
        try
        {
            StartMap();
            var box = Facade.ins.GetMediator<MusicBoxMediator>();
            EngineHost.RunFrames(10);
            Assert.Equal(AudioState.Idle, box.audioState.Value);
            box.ResumeClickAction();
            Assert.True(EngineHost.RunUntil(() => box.audioState.Value == AudioState.Playing, 100));
        }
        finally
        {
            CookieHelper.appCookie.musicBoxAutoStartOn = true;
            AlcCookies.ins.SaveData(CookieHelper.appCookie);
        }
    }
}
