/*
 * Base for content loaded by a coroutine: subclasses implement Start and isDone. The constructor
 * creates progressObservable, so it exists before Start runs. Stop does nothing unless it is
 * overridden.
 */
using System.Collections;
using System.Collections.Generic;
using UniRx;
using UnityEngine;

namespace Assets.Scripts.Mdl.RallarexDownload
{
    

    public abstract class RallarexDownloadableContent
    {
        protected ulong totalBytes;
        protected ulong downloadedBytes;
        protected ulong downloadedBytesTemp;
        protected ulong lastByteValue;

        protected float downloadRatio;

        public UniRx.Subject<ulong> progressObservable;

        public abstract System.Collections.IEnumerator Start();
        public abstract bool isDone { get; }

        public RallarexDownloadableContent()
        {
            progressObservable = new Subject<ulong>();
        }

        public virtual void Stop()
        {
            
        }
    }
}
