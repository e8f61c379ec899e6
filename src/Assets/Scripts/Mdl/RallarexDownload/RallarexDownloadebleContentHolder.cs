/*
 * Generic holder that pairs a downloadable target with its size, its state and a completion event;
 * RallarexSingleBundleDownloaderHolder fixes the type to bundle downloads.
 */
using UnityEngine;

namespace Assets.Scripts.Mdl.RallarexDownload
{
    public class RallarexSingleBundleDownloaderHolder: RallarexDownloadebleContentHolder<RallarexSingleBundleDownloader>
    {
        
    }
    
    public abstract class RallarexDownloadebleContentHolder<T> where T:RallarexDownloadableContent
    {
        public T target;
        public ulong totalBytes;
        public event System.Action onComplete;
        public RallarexDownloadebleContentState state;

        public void AddOnComplete(System.Action action)
        {
            // The first call seeds the event with an empty delegate, so after any AddOnComplete
            // the event is non-null.
            if (onComplete == null)
            {
                onComplete = delegate { };
            }

            onComplete += action;
        }
    }
}
