namespace Assets.Scripts.Common.FenbetoMvc.Core
{
    /// <summary>
    /// Marker for commands fired through the facade; each is handled by one registered IHandler.
    /// </summary>
    public interface ICommand
    {
    }
}
