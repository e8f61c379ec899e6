namespace App.Core
{
    /// <summary>
    /// A service whose startup finishes later; the queue waits until IsReady.
    /// </summary>
    public interface IAsySingletion : ISingletion
    {
        bool IsReady();
        float progress();
    }
}
