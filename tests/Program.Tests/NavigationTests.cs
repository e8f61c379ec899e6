/*
 * Tests scene navigation on the small scene map that NavApp.Run loads, where every scene has a
 * plain root. Each test fires SceneCommands through Facade and then waits for the scene key it
 * expects. The tests cover loads by key and by scene data, mapped actions inside the game and
 * course groups, a command dropped while a load is running, and buttons that fire commands.
 */
using System.Linq;
using App.Core;
using App.Dm;
using App.EvneMex;
using Assets.Scripts.App.Commands;
using Assets.Scripts.App.Comp.AlcUI.UIButtons;
using Assets.Scripts.Mdl.Lms.Services;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class NavigationTests
{
    /// <summary>
    /// Key of the scene the mediator holds as current. It is used in failure messages and to check
    /// that no load took place.
    /// </summary>
    static string Current => SceneMediator.ins.currentSceneDm.key;

    /// <summary>
    /// Fires the command, then waits up to 600 frames for the expected key with a main node and a
    /// matching active Unity scene. The 30 extra frames let the scene settle, because a command
    /// that arrives during a load is dropped.
    /// </summary>
    static void Go(SceneCommand command, string expected)
    {
        Facade.ins.Fire(command);
        Assert.True(NavApp.RunUntilScene(expected), "expected " + expected + ", at " + Current);
        EngineHost.RunFrames(30);
    }

    [Fact]
    public void ASceneCommandLoadsTheSceneHandsItsRootTheSceneAndMovesBetweenGroups() => NavApp.Run(() =>
    {
        Go(new SceneCommand { sceneKey = "MasalMenu" }, "MasalMenu");

        Assert.Equal("MasalMenu", SceneManager.GetActiveScene().name);
        // The loaded scene's root holds the same scene data object that the mediator treats as
        // current.
        Assert.Same(SceneMediator.ins.currentSceneDm, SceneMediator.ins.currMainNode.GetSceneResDm());
        Assert.Equal(LmsName.masallar, LmsDataService.ins.lmsName);

        var game = ResManager.ins.dm.sceneTree.GetGameGroup("oyun");
        Go(new SceneCommand { sceneDmRef = game.FindSceneChild("OyunPlay") }, "OyunPlay");

        // After moving from the masallar group into the game group, the course service no longer
        // holds a tree.
        Assert.Null(LmsDataService.ins.treeDm);
        Assert.Equal("oyun", CGReg.ins.GetGameReg("oyun").gameName);
    });

    [Fact]
    public void MappedActionsFollowTheSceneTree() => NavApp.Run(() =>
    {
        // Game group trace: next sibling of OyunMenu is OyunPlay, and OyunPlay's prevScene leads
        // back to OyunMenu. OyunBonus defines no prevScene, so its defined-previous action ends on
        // MapMenu.
        Go(new SceneCommand { action = SceneAction.LoadGame, sceneDmRef = ResManager.ins.dm.GetSceneDm("OyunMenu") }, "OyunMenu");
        Go(new SceneCommand { action = SceneAction.LoadNextSiblingScene }, "OyunPlay");
        Go(new SceneCommand { action = SceneAction.LoadDefinedPrevScene }, "OyunMenu");
        Go(new SceneCommand { sceneKey = "OyunBonus" }, "OyunBonus");
        Go(new SceneCommand { action = SceneAction.LoadDefinedPrevScene }, "MapMenu");

        Go(new SceneCommand { sceneKey = "MasalMenu" }, "MasalMenu");
        Go(new SceneCommand { sceneKey = "Masal1" }, "Masal1");
        // Masal2 to Masal3 crosses from bolum1 into bolum2. Masal3's prevScene is Masal1, so going
        // back from it skips Masal2.
        Go(new SceneCommand { action = SceneAction.LoadNextLmsScene }, "Masal2");
        Go(new SceneCommand { action = SceneAction.LoadNextLmsScene }, "Masal3");
        Assert.Equal("bolum2", LmsDataService.ins.currChapter.Name);
        Go(new SceneCommand { action = SceneAction.LoadPrevLmsScene }, "Masal1");
        Go(new SceneCommand { action = SceneAction.LoadNextLmsScene }, "Masal2");
        Go(new SceneCommand { action = SceneAction.LoadPrevLmsScene }, "Masal1");
        // Nothing comes before the first scene: nothing loads, and the next command still runs.
        Facade.ins.Fire(new SceneCommand { action = SceneAction.LoadPrevLmsScene });
        EngineHost.RunFrames(60);
        Assert.Equal("Masal1", Current);
        Go(new SceneCommand { action = SceneAction.ExitLmsContent }, "MasalMenu");
        // BacktoMapMenu goes to MapMenu even though a sceneKey is also set.
        Go(new SceneCommand { action = SceneAction.BacktoMapMenu, sceneKey = "Masal1" }, "MapMenu");
    });

    [Fact]
    public void ACommandThatArrivesDuringALoadIsDropped() => NavApp.Run(() =>
    {
        // Both commands are fired in the same frame, so the second one arrives while OyunMenu is
        // still loading.
        Facade.ins.Fire(new SceneCommand { sceneKey = "OyunMenu" });
        Facade.ins.Fire(new SceneCommand { sceneKey = "MasalMenu" });

        Assert.True(NavApp.RunUntilScene("OyunMenu"));
        EngineHost.RunFrames(60);
        Assert.Equal("OyunMenu", Current);
        // The dropped command leaves a log line that starts with "su anda" and names MasalMenu.
        Assert.Contains(TestApp.Log, m => m.Contains("MasalMenu") && m.StartsWith("su anda"));

        // Once the load has finished, the same command goes through.
        Go(new SceneCommand { sceneKey = "MasalMenu" }, "MasalMenu");
    });

    [Fact]
    public void NavigationButtonsFireTheirCommandsOnClick() => NavApp.Run(() =>
    {
        // The button gets one frame to initialise before the click.
        var nav = new GameObject("next", typeof(RectTransform), typeof(Button)).AddComponent<SceneNavButton>();
        nav.sceneKey = "OyunMenu";
        EngineHost.RunFrame();
        EventSystem.SimulateClick(nav.gameObject);
        Assert.True(NavApp.RunUntilScene("OyunMenu"));

        Go(new SceneCommand { action = SceneAction.BacktoMapMenu }, "MapMenu");
        var play = new GameObject("play", typeof(RectTransform)).AddComponent<SceneCommandButton>();
        // Only the group key is given, and the oyun group's startScene is OyunMenu.
        play.command = new SceneCommand { action = SceneAction.LoadGame, groupKey = "oyun" };
        EventSystem.SimulateClick(play.gameObject);
        Assert.True(NavApp.RunUntilScene("OyunMenu"));
    });
}
