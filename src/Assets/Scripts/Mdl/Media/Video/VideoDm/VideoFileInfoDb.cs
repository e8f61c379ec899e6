/*
 * Declares an empty class, VideoFileInfoDb, with no members.
 */
using UnityEngine;

namespace Assets.Scripts.Mdl.Media.Video.VideoDm
{
    public class VideoFileInfoDb
    {

    }
}
