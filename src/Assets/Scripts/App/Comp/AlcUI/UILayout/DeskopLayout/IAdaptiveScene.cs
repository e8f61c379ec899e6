namespace Assets.Scripts.App.Comp.AlcUI.UILayout.DeskopLayout
{
    /// <summary>
    /// A scene view that lays itself out again when the desktop window size changes.
    /// </summary>
    public interface IAdaptiveScene
    {
        void Resize(BgSizeModel sizeModel);
    }
}
