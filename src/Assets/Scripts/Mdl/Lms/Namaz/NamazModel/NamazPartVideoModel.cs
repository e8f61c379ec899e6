/*
 * Video model for one namaz part. The constructor stores the YouTube path, initialises the base
 * model with LmsName.namazHocasi, the source path and the size map, and then calls
 * LocalVideoUtils.DeleteTempVideoFiles on localFileInfo.
 */
using System;
using System.Collections.Generic;
 using Assets.Scripts.Common.Extensions;
 using Assets.Scripts.Mdl.Lms.Namaz.NamazModel.Convert;
 using Assets.Scripts.Mdl.Lms.Services;
 using Assets.Scripts.Mdl.Media.Video.Utils;
 using Assets.Scripts.Mdl.Media.Video.VideoDm;
using App.EvneMex;
using App.Dm;
using UnityEngine;

namespace Assets.Scripts.Mdl.Lms.Namaz.NamazModel {
    public class  NamazPartVideoModel: MimetoVideoModelBase {


        public NamazPartVideoModel(string source,string _youtubePath,Dictionary<VideoQuality, long> sizeMap) {
            var sourcePaths = source.Split('/');
            var afi = new RallarexFileInfo(source);
            
            
            youtubePath = _youtubePath;
            
            InitModel(LmsName.namazHocasi, source,sizeMap);
           
            LocalVideoUtils.DeleteTempVideoFiles(localFileInfo);
            
        }

      
    }

}
