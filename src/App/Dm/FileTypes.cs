/*
 * Maps file extensions, without the dot, to one of three resource type names: audio for wav and
 * mp3, text for xml, sprite for png and jpg.
 */
using System.Collections.Generic;
using UnityEngine;

namespace App.Dm
{
    public class FileTypes
    {
                public const string FILE_TYPE_AUDIO = "AudioSource";
                public const string FILE_TYPE_TEXT = "TextSource";
                public const string FILE_TYPE_SPRITE = "Sprite";
                /// <summary>
                /// Keys use the default case-sensitive comparer, so PNG would not match png.
                /// </summary>
                public static Dictionary<string, string> TypeExtensions = new Dictionary<string, string>() {

            {"wav" ,FILE_TYPE_AUDIO },
            {"mp3" ,FILE_TYPE_AUDIO },
            {"xml" ,FILE_TYPE_TEXT },
            {"png" ,FILE_TYPE_SPRITE },
            {"jpg" ,FILE_TYPE_SPRITE }

            };
    }
}
