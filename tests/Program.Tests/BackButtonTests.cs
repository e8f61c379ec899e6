/*
 * Checks Escape as the back button. PressEscape holds the key for one frame and releases it for
 * the next. Back then waits through NavApp for the expected scene and lets it settle for 30
 * frames. The first test opens the map's music box and answers the leave-app dialog. The second
 * runs inside NavApp.Run, fires SceneCommands through Facade and steps back up each scene group.
 */
using System.Linq;
using App.Comp;
using App.EvneMex;
using Assets.Scripts.App.Commands;
using Assets.Scripts.App.Comp.RallarexUI.RallarexWindows;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class BackButtonTests
{
    /// <summary>
    /// The key of the scene the mediator shows now; used in assertions and in Back's failure
    /// message.
    /// </summary>
    static string Current => SceneMediator.ins.currentSceneDm.key;

    internal static void PressEscape()
    {
        // Down and up fall in separate frames, so the game sees one press followed by one release.
        Input.PressKey(KeyCode.Escape);
        EngineHost.RunFrame();
        Input.ReleaseKey(KeyCode.Escape);
        EngineHost.RunFrame();
    }

    static void Back(string expected)
    {
        PressEscape();
        Assert.True(NavApp.RunUntilScene(expected), "expected " + expected + ", at " + Current);
        EngineHost.RunFrames(30);
    }

    [Fact]
    public void EscapeOnTheMapClosesTheOpenMusicBoxFirstThenAsksWhetherToLeaveTheApp()
    {
        var menu = MapMenuTests.OpenMap();
        // Cleared first, so the final check proves that declining did not request a quit.
        Application.quitRequested = false;
        EngineHost.RunFrames(70);
        menu.OpenMusicPanel();
        EngineHost.RunFrames(70);
        var music = Rallarex.ins.musicBox;
        Assert.True(music.IsActive);

        // The first Escape only closes the open music box; no dialog appears yet.
        PressEscape();
        EngineHost.RunFrames(90);
        Assert.False(music.IsActive);
        Assert.Null(Object.FindObjectOfType<MessageBoxView>());

        PressEscape();
        EngineHost.RunFrames(60);
        var box = Object.FindObjectOfType<MessageBoxView>();
        var options = box.btnsHolder.GetComponentsInChildren<Button>();
        // The dialog lists its two answers in this order, so options[1] is the second ("Yo'q").
        Assert.Equal(new[] { "Ha", "Yo'q" }, options.Select(b => b.GetComponentInChildren<Text>().text));

        EventSystem.SimulateClick(options[1].gameObject);
        EngineHost.RunFrames(90);
        Assert.False(Application.quitRequested);
        Assert.Equal("MapMenu", Current);
    }

    [Fact]
    public void BackClosesAnOpenWindowFirstThenGoesUpByGroup() => NavApp.Run(() =>
    {
        Facade.ins.Fire(new SceneCommand { sceneKey = "OyunPlay" });
        Assert.True(NavApp.RunUntilScene("OyunPlay"));
        EngineHost.RunFrames(30);
        var window = Object.Instantiate(Blank.Prefab<DSWindow>("Window"));
        // Registering the window with the scene's component manager makes it the first target of
        // the next Escape.
        SceneMediator.ins.sceneCompManager.RegisterView(window);
        EngineHost.RunFrames(30);

        PressEscape();
        EngineHost.RunFrames(60);
        Assert.False(window.IsOpen);
        Assert.Equal("OyunPlay", Current);

        // Each Back climbs one level: OyunPlay to OyunMenu to MapMenu, and later Masal2 to
        // MasalMenu to MapMenu.
        Back("OyunMenu");
        Back("MapMenu");

        Facade.ins.Fire(new SceneCommand { sceneKey = "MasalMenu" });
        Assert.True(NavApp.RunUntilScene("MasalMenu"));
        Facade.ins.Fire(new SceneCommand { sceneKey = "Masal2" });
        Assert.True(NavApp.RunUntilScene("Masal2"));
        EngineHost.RunFrames(30);
        Back("MasalMenu");
        Back("MapMenu");
    });
}
