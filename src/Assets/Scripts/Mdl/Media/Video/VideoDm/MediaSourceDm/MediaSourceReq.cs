/*
 * Carries a media-source request: install id, scene key, LMS name, requested quality, language and
 * a streaming flag.
 */
using App.Dm;
using UnityEngine;

namespace Assets.Scripts.Mdl.Media.Video.VideoDm.MediaSourceDm
{
    public class MediaSourceReq
    {
        public string installId { get; set; }
        public string sceneKey { get; set; }
        public string lmsName { get; set; }
        public VideoQuality videoQuality { get; set; }
        public bool isStreamRequest { get; set; }
        public RallarexLang lang { get; set; }
    }
}
