using Assets.Scripts.Games.Paint;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class PaintTests
{
    static T Toggle<T>(string name, ToggleGroup group = null) where T : Component
    {
        var go = new GameObject(name);
        var toggle = go.AddComponent<Toggle>();
        toggle.SetIsOnWithoutNotify(false);
        toggle.group = group;
        return go.AddComponent<T>();
    }

    // No scene of the first commit holds the painting tools, so the test lays out the painting component with its
    // picture, the brush and fill toggles (one group), the pan/zoom toggle and the clear button that find it through
    // PaintManager.
    [Fact]
    public void TheTogglesSwitchBrushFillAndPanZoomAndTheButtonClearsThePicture()
    {
        EngineHost.Reset();
        var paint = new GameObject("MobilePaint").AddComponent<MobilePaint>();
        var picture = paint.drawingTexture = new Texture2D(40, 30);
        paint.ClearImage();
        var modes = new GameObject("modes").AddComponent<ToggleGroup>();
        var brush = Toggle<ToggleBrushModeUI>("brush", modes);
        var fill = Toggle<ToggleFloodFillModeUI>("fill", modes);
        var pan = Toggle<TogglePanZoomModeUI>("pan");
        var clear = new GameObject("clear");
        clear.AddComponent<Button>();
        clear.AddComponent<ClearImageButton>();
        EngineHost.RunFrame();
        EventSystem.SimulateClick(fill.gameObject);
        Assert.Equal(MobilePaint.DrawMode.FloodFill, paint.drawMode);
        EventSystem.SimulateClick(brush.gameObject);
        Assert.Equal(MobilePaint.DrawMode.Default, paint.drawMode);

        EventSystem.SimulateClick(pan.gameObject);
        Assert.True(paint.panZoomMode);
        EventSystem.SimulateClick(pan.gameObject);
        Assert.False(paint.panZoomMode);

        picture.SetPixel(20, 15, Color.black);
        EventSystem.SimulateClick(clear);
        Assert.Equal(Color.white, picture.GetPixel(20, 15));
    }
}
