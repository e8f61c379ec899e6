using Assets.Scripts.Games.TicTacToe;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class TicTacToeTests
{
    // The settings panel as the scene holds it: its three difficulty buttons under the content, the game manager
    // beside it. Show slides it down with the current difficulty's button off; a click on another difficulty hands
    // it to the game manager and slides the panel out, which then turns itself off.
    [Fact]
    public void TheSettingsPanelsDifficultyButtonsChangeTheGamesDifficultyAndThePanelSlidesInAndOut()
    {
        EngineHost.Reset();
        var game = new GameObject("TicTacToe").AddComponent<TicTacToeGameManager>();
        var panel = Blank.SceneObject<TicTacToeSettingsPanel>("settingsPanel");
        var buttons = new Button[4];
        for (var i = 1; i <= 3; i++)
        {
            buttons[i] = new GameObject("diff_" + i).AddComponent<Button>();
            buttons[i].transform.SetParent(panel.contentRect, false);
        }
        panel.InitPanel(game);
        Assert.False(panel.gameObject.activeSelf);

        panel.Show();
        Assert.True(panel.IsOpen && panel.gameObject.activeSelf);
        Assert.Equal(600f, panel.rectTr.anchoredPosition.y);
        EngineHost.RunFrames(40);
        Assert.Equal(-65f, panel.rectTr.anchoredPosition.y, 2);
        Assert.False(buttons[1].interactable);
        Assert.True(buttons[2].interactable && buttons[3].interactable);

        EventSystem.SimulateClick(buttons[3].gameObject);
        Assert.Equal(3, game.diff);
        Assert.False(panel.IsOpen);
        Assert.True(panel.gameObject.activeSelf);
        EngineHost.RunFrames(40);
        Assert.Equal(600f, panel.rectTr.anchoredPosition.y, 2);
        Assert.False(panel.gameObject.activeSelf);

        panel.Show();
        Assert.False(buttons[3].interactable);
        Assert.True(buttons[1].interactable);
    }
}
