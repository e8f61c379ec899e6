/*
 * Lists five window view states, two of them for show and hide animations that are playing.
 */
namespace Assets.Scripts.Mdl.MusicBox
{
    public enum WindowViewState
    {
        Visible,
        Deactive,
        Destroyed,
        ShowAnimPlaying,
        HideAnimPlaying
    }
}
