/*
 * Checks the game's sound players in running scenes. The first test starts level 0 from the map
 * menu and plays effects through the shared GmEffectPlayer and through a player created under the
 * level's starter. Along the way it switches the app cookie's effects flag, then follows a
 * button's sound component and the level's looping background music. The second test hovers a map
 * button and waits for its delayed help sound.
 */
using System.Linq;
using App.Dm;
using App.EvneMex;
using Assets.Scripts.Mdl.MapMenu;
using Assets.Scripts.Mdl.Media.Sound;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class SoundEffectTests
{
    [Fact]
    public void AGameScenePlaysNamedEffectsFromItsSfxBundlesSilentWhenEffectsAreOffAndLoopsItsBackgroundMusic()
    {
        GameHost.StartAtMapMenu();
        GameHost.OpenLevelMenu();
        var starter = GameHost.PlayLevel(0);

        GmEffectPlayer.ins.Play("Dogru");
        Assert.True(GmEffectPlayer.ins.IsPlaying());
        // A second player parented under the starter, so its AudioSource can be inspected without
        // touching the shared instance.
        var effects = GmEffectPlayer.CreateInstance(starter.transform);
        effects.Play("Kazandin");
        // The tuple checks clip name, full volume and playing state in a single assert.
        Assert.Equal(("Kazandin", 1f, true), (effects.GetAudio().clip.name, effects.GetAudio().volume, effects.IsPlaying()));
        CookieHelper.appCookie.gameSfxOn = false;
        try
        {
            effects.Play("Yanlis");
            // With effects off, the clip is still loaded but plays at volume 0.
            Assert.Equal(("Yanlis", 0f), (effects.GetAudio().clip.name, effects.GetAudio().volume));
        }
        finally
        {
            // The app cookie is shared, so the flag is restored even if the assert fails.
            CookieHelper.appCookie.gameSfxOn = true;
        }
        // Clearing the log means the Contains check sees only what the unknown name produced.
        TestApp.Log.Clear();
        effects.Play("noSuchEffect");
        Assert.Contains("noSuchEffect isimli ses sfx bunlelerinde bulunamadı", TestApp.Log);

        // A button with its sound plays the effect on a click.
        var button = new GameObject("button").AddComponent<Button>();
        button.gameObject.AddComponent<ButtonSoundComp>().effectName = "click";
        // One frame lets the new components run their first update before the simulated click.
        EngineHost.RunFrame();
        EventSystem.SimulateClick(button.gameObject);
        var buttonPlayer = button.GetComponent<ButtonSoundComp>().player;
        Assert.Equal("click", buttonPlayer.currEffectName);
        Assert.True(buttonPlayer.IsPlaying());

        // The game's background music starts again at the clip's end.
        var music = starter.GetComponentInChildren<BackgroundMusicPlayer>().GetComponent<AudioSource>();
        Assert.True(EngineHost.RunUntil(() => music.isPlaying, 30));
        // The level plays bg_1 at volume 0.3.
        Assert.Equal(("bg_1", 0.3f), (music.clip.name, music.volume));
        // Playback stops within 200 frames and starts again within 5, which shows the clip loops.
        Assert.True(EngineHost.RunUntil(() => !music.isPlaying, 200));
        Assert.True(EngineHost.RunUntil(() => music.isPlaying, 5));
    }

    [Fact]
    public void OnTheDesktopMapAHoveredButtonSaysItsHelpAfterAShortDelay()
    {
        var menu = MapMenuTests.OpenMap();
        // The help player's instance may not exist yet, hence the null-conditional while waiting
        // up to 100 frames.
        Assert.True(EngineHost.RunUntil(() => HelpSoundPlayer.instance?.player != null, 100));
        var player = HelpSoundPlayer.instance.player;
        var elifba = menu.GetComponentsInChildren<MapMenuButton>().Single(b => b.name == "elifba");
        Assert.False(player.isPlaying);

        ExecuteEvents.Execute(elifba.gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerEnterHandler);
        // Right after pointer enter nothing plays. The sound starts within the next 30 frames.
        Assert.False(player.isPlaying);
        Assert.True(EngineHost.RunUntil(() => player.isPlaying, 30));

        // Play returns false for a key that has no help sound.
        Assert.False(HelpSoundPlayer.Play("noHelpForThis", 0));
    }
}
