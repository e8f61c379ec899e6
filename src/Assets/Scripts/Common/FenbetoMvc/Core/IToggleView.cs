namespace Assets.Scripts.Common.FenbetoMvc.Core
{
    /// <summary>
    /// A view that hides itself instead of being deactivated by its mediator.
    /// </summary>
    public interface IToggleView
    {
        void HideView();
    }
}
