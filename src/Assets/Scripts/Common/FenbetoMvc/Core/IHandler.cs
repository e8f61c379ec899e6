namespace Assets.Scripts.Common.FenbetoMvc.Core
{
    public interface IHandler<T> where T : ICommand
    {
        /// <summary>
        /// Handle returns object, so callers must cast the result themselves.
        /// </summary>
        object Handle(T command);
    }
}
