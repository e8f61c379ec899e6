namespace Assets.Scripts.App.Comp.RallarexUI.RallarexWindows.WindowsCore
{
    /// <summary>
    /// A window the back button can close.
    /// </summary>
    public interface IRallarexWindow
    {
        bool IsOpen { get; }
        void Show(bool useTween = true);
        void Hide(bool useTween = true);
    }
}
