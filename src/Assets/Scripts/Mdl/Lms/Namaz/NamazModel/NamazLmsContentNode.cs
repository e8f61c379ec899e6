/*
 * An LmsContentNode for namaz content. Scenes named "NamazVideoPlayer" count as multi-part: their
 * labels come from scene params and partList is assigned from outside. Every other scene uses one
 * MIMETOVideoModel. GetTotalDuration sums the part durations or returns the single model's
 * duration.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Common.Utils;
using Assets.Scripts.Mdl.Lms.Namaz.NamazModel.Entities;
using Assets.Scripts.Mdl.Media.Video.VideoDm;
using App.EvneMex;
using Assets.Scripts.Mdl.Lms.Services;
using Lms.Dm;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace Assets.Scripts.Mdl.Lms.Namaz.NamazModel {

    public class NamazLmsContentNode : LmsContentNode {

        public List<string> labels;
        public List<NhContentPartVm> partList;
        public bool hasContentParts { get; private set; }

        public NamazLmsContentNode(SceneResDm dm) : base(dm) {
            var _sceneParams = sceneNode.sceneParams;
            // Whether the node has parts is decided once, from the scene name alone.
            if (sceneNode.name == "NamazVideoPlayer") {
                hasContentParts = true;
                var labels = _sceneParams.GetStringArray("labels");
                // labels stays null when the scene has no "labels" parameter.
                if (labels != null) {
                    this.labels = labels.ToList();
                }
            }
            else {
                hasContentParts = false;
            }
        }

        public override MimetoVideoModelBase GetMimetoVideModel() {
            if (_videoModel == null) {
                
                // For multi-part nodes nothing is built here, so the method returns whatever
                // _videoModel already holds, null if nothing set it.
                if (!hasContentParts) {
                    _videoModel = new MIMETOVideoModel(this, global::App.Dm.LmsName.namazHocasi);
                }
                
            }

            return _videoModel;
        }

        public long GetTotalDuration() {
            if (hasContentParts) {
                long totalDuration = 0;
                // partList must be assigned first. Each part's model is built lazily on its first
                // GetVideoModel call.
                foreach (var part in partList) {
                    var videoModel = part.model.GetVideoModel();
                    totalDuration += videoModel.GetTotalDuration();
                }

                return totalDuration;
            }
            else {
                
                return  GetMimetoVideModel().duration;;
            }
        }
    }
}
