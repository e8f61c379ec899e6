/*
 * A progress-queue item for a single bundle whose name reports the bundle's key. done always
 * reports false, and Start and Stop have empty bodies.
 */
using App.EvneMex;
using Assets.Scripts.Common.RallarexProgressQueue.Core;
using Assets.Scripts.Common.Utils;
using UnityEngine;
using UniRx;
using Utypes = Assets.Scripts.Common.Utils.UnitUtils;

namespace Assets.Scripts.Mdl.Lms.LmsDownload.CollectiveBundleDownload
{
    public class SingleBundleDownloader : IProgressQueueItem
    {
        protected BundleResDm currITem;

        protected ulong totalBytes;
        protected ulong downloadedBytes;
        protected ulong downloadedBytesTemp;
        protected ulong lastByteValue;


        public bool done { get { return false; } }
        public string name
        {
            get { return currITem.key; }
            // Assigned values are ignored; the name always comes from currITem.
            set {}
        }
        public void Start()
        {
        }

        public void Stop()
        {
        }
    }
}
