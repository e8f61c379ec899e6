/*
 * Singleton shell for content downloads: Initialize publishes the instance through the static
 * field, and Destroy does nothing.
 */
using App.Core;
using Assets.Scripts.Common.Core;
using UnityEngine;

namespace Assets.Scripts.Mdl.RallarexDownload
{
    public class RallarexContentDownloader: ISingletion
    {
        public static RallarexContentDownloader instance;
        SmQueue<RallarexDownloadableContent> _list;

        public RallarexContentDownloader()
        {
            
        }
        public void Initialize()
        {
            instance = this;
        }

        public void Destroy()
        {
            
        }
    }
}
