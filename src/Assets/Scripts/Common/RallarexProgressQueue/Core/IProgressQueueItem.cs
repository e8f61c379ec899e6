namespace Assets.Scripts.Common.RallarexProgressQueue.Core
{
    /// <summary>
    /// A job in a progress queue; the queue starts it and waits until done.
    /// </summary>
    public interface IProgressQueueItem
    {
        bool done { get; }
        string name { get; set; }
        void Start();
        void Stop();
    }
}
