// Stand-in for MobilePaint and PaintManager (Mobile Paint asset, global namespace): holds the drawing mode and
// pan/zoom state; ClearImage fills the drawing texture (when one is set) with the clear colour.
using UnityEngine;

public static class PaintManager
{
    public static MobilePaint mobilePaint;
}

public class MobilePaint : MonoBehaviour
{
    public enum DrawMode { Default, FloodFill }

    public DrawMode drawMode = DrawMode.Default;
    public bool panZoomMode;
    public Texture2D drawingTexture;
    public Color clearColor = Color.white;

    void Awake() => PaintManager.mobilePaint = this;

    void OnDestroy()
    {
        if (ReferenceEquals(PaintManager.mobilePaint, this)) PaintManager.mobilePaint = null;
    }

    public void ClearImage()
    {
        if (drawingTexture == null) return;
        var pixels = new Color[drawingTexture.width * drawingTexture.height];
        for (int i = 0; i < pixels.Length; i++) pixels[i] = clearColor;
        drawingTexture.SetPixels(pixels);
        drawingTexture.Apply();
    }

    public void SetDrawModeBrush() => drawMode = DrawMode.Default;
    public void SetDrawModeFill() => drawMode = DrawMode.FloodFill;
    public void SetPanZoomMode(bool state) => panZoomMode = state;
}
