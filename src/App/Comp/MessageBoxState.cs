/*
 * Display phases of a message box: invisible, showing, visible and hiding.
 */
namespace App.Comp
{
    public enum MessageBoxState
    {
        Invisible,
        Showing,
        Visible,
        Hiding
    }
}
