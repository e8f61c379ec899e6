/*
 * Selects the painting tool and, separately, whether the eraser uses the background color.
 */
namespace Assets.Scripts.Games.Paint {
    public enum DrawMode {
        Default,
        CustomBrush,
        FloodFill,
        Pattern,
        ShapeLines,
        Eraser
    }
    public enum EraserMode {
        Default,
        BackgroundColor
    }
}
