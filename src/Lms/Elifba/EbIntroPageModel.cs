/*
 * Page model for the intro video. Parse reads the page parameters, builds a size map from the same
 * params child, and fills a video model with the duration text and the duration in seconds. The
 * model is initialised with the video URL only when one is given. GetVideoPath delegates to the
 * video model, so it needs Parse to have run first.
 */
using Assets.Scripts.Common.Extensions;
using Assets.Scripts.Common.Utils;
using Assets.Scripts.Mdl.Media.Video.VideoDm;
using Lms.Dm;
using Lms.Elifba.DmHelpers;
using System.Collections.Generic;
using System.Xml;
using App.Dm;

namespace Lms.Elifba
{
    public class EbIntroPageModel : EbPageBaseModel
    {
        public class EbIntroVars : EbBaseXmlSerializable
        {
           
            public string videoUrl { get; set; }          
            public string size_low { get; set; }
            public string size_normal { get; set; }
            public string size_high { get; set; }
            public Dictionary<VideoQuality, long> sizeMap;
            public string duration { get; set; }

            public EbIntroVars(XmlNode node) : base(node)
            {
                // The size map is read from the params child directly, separately from the
                // property values that base parsing fills in.
                sizeMap = MimetoVideoResolitionDm.GetVideoSizeMapDic(node.SelectSingleNode("params"));
            }
        }

        public MimetoVideoModelBase videoModel;
        public EbIntroVars vars;


        public string GetVideoPath()
        {
            return videoModel.GetAvailblePath();
        }

        
        public EbIntroPageModel()
        {
            viewName = "page_intro";           
        }

        public override void Parse(XmlNode node)
        {
            base.Parse(node);
            vars = new EbIntroVars(node);
            videoModel = new MimetoVideoModelBase();
            videoModel.durationText = vars.duration;
            // The cast drops fractional seconds, so 90.7 seconds becomes 90.
            videoModel.duration = (long)UnitUtils.GetTimeFromPlayerTime(vars.duration).TotalSeconds;
            // When videoUrl is absent, InitModel is skipped and the model holds only its duration
            // values.
            if (vars.videoUrl != null)
            {
                videoModel.InitModel(LmsName.elifba, vars.videoUrl, vars.sizeMap);
            }           
        }
    }
}
