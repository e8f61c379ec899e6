/*
 * Tracks the total bytes of queued downloads. AddEntity adds an entity's size to totalSize and
 * totalSizeBuffer, OnProgress lowers the buffer by each received delta, and RemoveEntity takes the
 * entity out and adjusts both totals.
 */
using App.Core;
using Assets.Scripts.Common.Core;
using UnityEngine;

namespace Assets.Scripts.Mdl.RallarexDownload
{
    public class RallarexDownloadObserver: ISingletion
    {
        public static RallarexDownloadObserver instance;
        /// <summary>
        /// totalSize is the bytes of all queued entities; totalSizeBuffer is the part still to be
        /// received.
        /// </summary>
        public ulong totalSize;
        public ulong totalSizeBuffer;
        SmQueue<RallarexDownloadObserverEntity> _list;
        RallarexDownloadObserverEntity current;

        bool isDownloading;
        public RallarexDownloadObserver()
        {
            
        }
        public void Initialize()
        {
            isDownloading = false;
            totalSize = 0;
            totalSizeBuffer = 0;
            _list = new SmQueue<RallarexDownloadObserverEntity>();
            instance = this;
        }

        /// <summary>
        /// Only the first call calls ShowDownloadView, because isDownloading is never reset; later
        /// calls only replace current.
        /// </summary>
        public void WillDownloadStart(RallarexDownloadObserverEntity _current)
        {
            if (!isDownloading)
            {
                isDownloading = true;
                ShowDownloadView();
            }
            current = _current;
        }
        
        private void ShowDownloadView()
        {
        }

        public void DidEntityDownloadComplete()
        {
            // RemoveEntity must still see current to reset the buffer, so current is cleared only
            // afterwards.
            RemoveEntity(current);
            current = null;
        }

        public void OnProgress(ulong delta)
        {
            totalSizeBuffer -= delta;
        }
        
        
        public void AddEntity(RallarexDownloadObserverEntity entity)
        {
            _list.Add(entity);
            totalSize += entity.totalBytes;
            totalSizeBuffer += entity.totalBytes;
            
        }

        public void RemoveEntity(RallarexDownloadObserverEntity entity)
        {
            if (_list.Remove(entity))
            {
                totalSize -= entity.totalBytes;
                // Removing the current entity resets the buffer to the sizes left. With A of 100
                // and B of 50 queued and 30 bytes of A received, the buffer is 120; removing A
                // makes both totals 50.
                if (entity == current)
                {
                    totalSizeBuffer = totalSize;
                }
                else
                {
                    totalSizeBuffer -= entity.totalBytes;
                }
            }
        }
        
        public void Destroy()
        {
            current = null;
            instance = null;
        }
    }
}
