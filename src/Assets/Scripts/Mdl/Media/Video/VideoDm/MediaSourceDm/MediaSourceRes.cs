/*
 * Holds a media-source reply: the quality served, its URL and a response state.
 */
using UnityEngine;

namespace Assets.Scripts.Mdl.Media.Video.VideoDm.MediaSourceDm
{
    public class MediaSourceRes
    {
        public VideoQuality videoQuality { get; set; }
        public string url { get; set; }
        public MediaSourceResponseState state { get; set; }
    }
}
