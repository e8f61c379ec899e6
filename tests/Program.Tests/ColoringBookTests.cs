using System.Linq;
using Assets.Scripts.Games.ColoringBook;
using Assets.Scripts.Games.ColoringBook.CBModel;
using Assets.Scripts.Games.ColoringBook.ColoringBookUI;
using Assets.Scripts.Games.ColoringBook.FreeColoring;
using Assets.Scripts.Games.Common;
using Assets.Scripts.Games.Common.GameScoreView;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class ColoringBookTests
{
    // From the type menu (0: pictures, 1: free colouring) through the level menu into the first picture.
    static T Open<T>(int type, string levelMenu, string playScene) where T : Component
    {
        Games11Host.StartGame("boyamaKitabi", "boyamaKitabiMenu");
        EngineHost.RunFrames(90);
        EventSystem.SimulateClick(GameObject.Find("type_" + type));
        Assert.True(NavApp.RunUntilScene(levelMenu));
        EventSystem.SimulateClick(GameHost.MenuItem(0).gameObject);
        Assert.True(NavApp.RunUntilScene(playScene));
        var scene = GameHost.Find<T>();
        EngineHost.RunFrames(10);
        return scene;
    }

    static void PickColor(CLBColorSelectUI selector, Color color)
    {
        var hex = ColorUtility.ToHtmlStringRGB(color);
        var index = ColoringBookDm.currentDm.colorMap[0].FindIndex(c => c.hex == hex);
        selector.btnHolder.transform.GetChild(index).GetComponent<Button>().onClick.Invoke();
    }

    // A mouse tap at a pixel of the drawing (the screen point is the pixel).
    static void Tap(int x, int y)
    {
        Input.SetMouse(new Vector3(x, y), 0, true);
        EngineHost.RunFrame();
        Input.SetMouse(new Vector3(x, y), 0, false);
        EngineHost.RunFrame();
    }

    static Color Pixel(Image image, CBMRegion region) => image.sprite.texture.GetPixel(region.x, region.y);

    [Fact]
    public void TappingEachRegionWithItsColourFillsItAndTheFullPictureWinsWithTheScoreOfItsTaps()
    {
        var scene = Open<ColoringBookPlayScene>(0, "ColorinImageLevelSelect", "coloringBook");
        // The app starts in free mode, untimed; the toggle turns it off and the round restarts on the clock.
        Assert.True(scene.freeModeOn);
        Assert.False(scene.timerView.gameObject.activeSelf);
        EventSystem.SimulateClick(scene.freeModeToggle.gameObject);
        Assert.False(scene.freeModeOn);
        Assert.True(scene.timerView.gameObject.activeSelf);
        EngineHost.RunFrames(10);
        var level = ColoringBookDm.currentDm.currentLevel;
        Assert.Equal("resim_1", level.imgName);
        Assert.Equal(3, level.regionList.Count);
        var image = scene.playSection.image;
        Assert.Equal(Color.white, Pixel(image, level.regionList[0]));
        // The sample shows every region in its colour.
        Assert.All(level.regionList, r => Assert.Equal(r.currColor, Pixel(scene.playSection.sampleView.image, r)));

        // A wrong colour is refused (10 s off, the region stays white); the right one fills the region (10 s back).
        var first = level.regionList[0];
        PickColor(scene.colorSelector, level.regionList[1].currColor);
        var time = scene.timerView.bufferSecond;
        Tap(first.x, first.y);
        Assert.InRange(scene.timerView.bufferSecond, time - 10.2f, time - 9.8f);
        Assert.Equal(Color.white, Pixel(image, first));
        foreach (var region in level.regionList.Take(2))
        {
            PickColor(scene.colorSelector, region.currColor);
            Tap(region.x, region.y);
            Assert.True(region.found);
            Assert.Equal(region.currColor, Pixel(image, region));
        }
        Assert.True(scene.timerView.bufferSecond > time - 1);

        // The hint fills the last region; all regions found: 50 a region less the hint's, 10 off a wrong tap.
        var starter = GameHost.Find<ValnoVo>();
        scene.TickClickAction();
        Assert.Equal(level.regionList[2].currColor, Pixel(image, level.regionList[2]));
        Assert.True(EngineHost.RunUntil(() => starter.scorePanel != null, 60));
        Assert.Equal(3, starter.scorePanel.headerView.starCount);
        Assert.Equal("90", starter.scorePanel.fieldsHolder.GetComponentsInChildren<GameScoreFieldLineGroup>().Single().valueField.text);
        Assert.Equal(" +6", starter.scorePanel.skillCoinView.newCountLabel.text);
    }

    [Fact]
    public void FreeModePaysAThirdOfTheScoreAndCoinsAndATimedRoundThatRunsOutIsLost()
    {
        var scene = Open<ColoringBookPlayScene>(0, "ColorinImageLevelSelect", "coloringBook");
        var starter = GameHost.Find<ValnoVo>();
        // In free mode (the app's default) any colour fills: the full picture scores 150 / 3 and pays 10 / 3 coins.
        foreach (var region in ColoringBookDm.currentDm.currentLevel.regionList)
            Tap(region.x, region.y);
        Assert.True(EngineHost.RunUntil(() => starter.scorePanel != null, 60));
        Assert.Equal("50", starter.scorePanel.fieldsHolder.GetComponentsInChildren<GameScoreFieldLineGroup>().Single().valueField.text);
        Assert.Equal(" +3", starter.scorePanel.skillCoinView.newCountLabel.text);

        // Timed, the clock running out loses the round with no stars.
        var freePanel = starter.scorePanel;
        EventSystem.SimulateClick(scene.freeModeToggle.gameObject);
        Assert.True(EngineHost.RunUntil(() => scene.timerView.allowTick, 60));
        scene.timerView.SubractSeconds(150);
        Assert.True(EngineHost.RunUntil(() => starter.scorePanel != freePanel, 10));
        Assert.Equal(0, starter.scorePanel.headerView.starCount);
    }

    [Fact]
    public void FreeColouringFillsTheTappedFieldWithTheChosenColour()
    {
        var scene = Open<FreeColoringPlayScene>(1, "ColoringBookFreeLevelSelect", "freeColoring");
        var region = ColoringBookDm.currentDm.currentLevel.regionList[1];
        var color = ColoringBookDm.currentDm.colorMap[0][2].color;
        PickColor(scene.colorSelector, color);
        var tap = new PointerEventData(EventSystem.current) { position = new Vector2(region.x, region.y) };
        ExecuteEvents.Execute(scene.playSection.gameObject, tap, ExecuteEvents.pointerDownHandler);
        ExecuteEvents.Execute(scene.playSection.gameObject, tap, ExecuteEvents.pointerUpHandler);
        // A tap (pointer down and up) fills the field under it with the chosen colour, and only that field.
        Assert.Equal(color, Pixel(scene.playSection.image, region));
        Assert.Equal(Color.white, Pixel(scene.playSection.image, ColoringBookDm.currentDm.currentLevel.regionList[0]));
    }
}
