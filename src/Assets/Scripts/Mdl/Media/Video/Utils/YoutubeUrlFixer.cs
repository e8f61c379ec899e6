/*
 * Exposes a static FixUrl that returns an empty string.
 */
using UnityEngine;

namespace Assets.Scripts.Mdl.Media.Video.Utils
{
    public class YoutubeUrlFixer
    {
        public static string FixUrl(string sourceUrl)
        {
            return "";

        }
    }
}
