// Stand-in for MobilePaint and PaintManager (Mobile Paint asset, global namespace): a painting component on a
// Texture2D laid over the whole screen. With the left mouse button held it paints a round brush of paintColor under
// the mouse (brush mode), or on a press fills the same-coloured area under the mouse (flood-fill mode); in pan/zoom
// mode it paints nothing. ClearImage fills the texture with the clear colour.
using System.Collections.Generic;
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
    public Color paintColor = Color.black;
    public int brushSize = 2;

    void Awake() => PaintManager.mobilePaint = this;

    void OnDestroy()
    {
        if (ReferenceEquals(PaintManager.mobilePaint, this)) PaintManager.mobilePaint = null;
    }

    void Update()
    {
        if (panZoomMode || drawingTexture == null) return;
        int x = (int)(Input.mousePosition.x / Screen.width * drawingTexture.width);
        int y = (int)(Input.mousePosition.y / Screen.height * drawingTexture.height);
        if (x < 0 || y < 0 || x >= drawingTexture.width || y >= drawingTexture.height) return;
        if (drawMode == DrawMode.Default && Input.GetMouseButton(0)) DrawBrush(x, y);
        else if (drawMode == DrawMode.FloodFill && Input.GetMouseButtonDown(0)) FloodFill(x, y);
    }

    void DrawBrush(int cx, int cy)
    {
        for (int x = cx - brushSize; x <= cx + brushSize; x++)
            for (int y = cy - brushSize; y <= cy + brushSize; y++)
                if ((x - cx) * (x - cx) + (y - cy) * (y - cy) <= brushSize * brushSize
                    && x >= 0 && y >= 0 && x < drawingTexture.width && y < drawingTexture.height)
                    drawingTexture.SetPixel(x, y, paintColor);
        drawingTexture.Apply();
    }

    void FloodFill(int x0, int y0)
    {
        Color32 target = drawingTexture.GetPixel(x0, y0), paint = paintColor;
        if (target.Equals(paint)) return;
        var open = new Stack<(int x, int y)>();
        open.Push((x0, y0));
        while (open.Count > 0)
        {
            var (x, y) = open.Pop();
            if (x < 0 || y < 0 || x >= drawingTexture.width || y >= drawingTexture.height) continue;
            if (!((Color32)drawingTexture.GetPixel(x, y)).Equals(target)) continue;
            drawingTexture.SetPixel(x, y, paint);
            open.Push((x + 1, y));
            open.Push((x - 1, y));
            open.Push((x, y + 1));
            open.Push((x, y - 1));
        }
        drawingTexture.Apply();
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
