/*
 * Gets every video model from LmsDataService's current tree and iterates over them as
 * MimetoVideoModelBase.
 */
using App.EvneMex;
using App.Dm;
using Assets.Scripts.App.Dm.DirDm;
using Assets.Scripts.Common.Utils;
using Assets.Scripts.Mdl.Lms.Services;
using Assets.Scripts.Mdl.Media.Video.Utils;
using Assets.Scripts.Mdl.Media.Video.VideoDm.MediaSourceDm;
using Lms.Dm;
using UnityEngine.Networking;
using UniRx;
using UnityEngine;
using Assets.Scripts.Mdl.Reward;

namespace Assets.Scripts.Mdl.Media.Video.VideoDm.MediaSourceDm
{
    public class MediaSourceStabilizer
    {
        public void StabilizeCurrentLms()
        {
            var treeDm = LmsDataService.ins.treeDm;
            var mimetoList = treeDm.GetAllVideoModel();
            foreach (MimetoVideoModelBase item in mimetoList)
            {

            }
        }
    }
}
