/*
 * Toast view lifecycle: queued, show animation, visible, hide animation, destroyed.
 */
namespace Assets.Scripts.App.Comp.Notifier
{
    public enum ToastViewState
    {
        OnQueue,
        ShowAnimPlaying,
        Visible,
        HideAnimPlaying,
        Destroyed
    }
}
