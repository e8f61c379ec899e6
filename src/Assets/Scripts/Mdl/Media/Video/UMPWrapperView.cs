/*
 * Holds the scene references to a UniversalMediaPlayer and the RawImage paired with it; it has no
 * behaviour of its own.
 */
using Assets.Scripts.Common.FenbetoMvc.Core;
using Assets.Scripts.Mdl.Media.Video.VideoDm;
using Assets.Scripts.Mdl.Media.Video.VideoUI;
using DG.Tweening;
using UMP;
using UnityEngine;
using UnityEngine.UI;
namespace Assets.Scripts.Mdl.Media.Video
{
    public class UMPWrapperView : MonoBehaviour
    {
        public UniversalMediaPlayer player;
        public RawImage rawImg;
    }
}
