/*
 * Side for a bubble's text: None 0, then Top, Left, Right as 1 to 3.
 */
namespace Assets.Scripts.Mdl.MapMenu.MapMenuComps {
    public enum BubbleTextDirection {
        None = 0,
        Top = 1,
        Left = 2,
        Right = 3
    }
}
