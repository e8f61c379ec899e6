using App.Core;
using Assets.Scripts.Common.Core;
using Assets.Scripts.Common.Devices.Abs;
using Assets.Scripts.Common.Extensions.ListExt;
using Assets.Scripts.Lib.Up.CoreComponents.Collection;
using Assets.Scripts.Mdl.RallarexNetwork;
using Assets.Scripts.Mdl.SolMedia.EvneMex;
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
