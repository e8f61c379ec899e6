namespace Assets.Scripts.Common.RallarexProgressQueue.Core
{
    public interface IProgressQueue
    {
        void Add(IProgressQueueItem item);
        void Start();
        void Stop();
    }
}
