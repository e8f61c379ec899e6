/*
 * Loads a language-specific JSON table that maps help-sound keys to audio file names. The text
 * comes from the "Json/fileInfo" folder, and CreateInstance returns null when it is missing.
 * GetEntity looks up one entry by key.
 */
using System;
using System.Linq;
using App.Dm;
using Assets.Scripts.Common.Extensions.GameObjectExt;
using App.EvneMex.Helpers;
using App.EvneMex.ResDownloader;
using Assets.Scripts.App.Comp.SceneComp;
using UnityEngine;

namespace Assets.Scripts.Mdl.Media.Sound
{
    [Serializable]
    public class HelpSoundDm
    {


        public string folderName;

        public HelpSoundDmEntity[] list;

        public static HelpSoundDm CreateInstance()
        {

            AlcLang currLang = LangDm.GetLang();

            string folderName = "Json/fileInfo";

            // The file name is "help_sounds_" followed by the current language value turned into a
            // string, so each language has its own table.
            string textFileName = "help_sounds_"+currLang;

            string helpSoundData = PerResIO.GetText(textFileName, folderName);

            if (helpSoundData == null)
            {
                return null;
            }
            return JsonUtility.FromJson<HelpSoundDm>(helpSoundData);
        }

        public HelpSoundDmEntity GetEntity(string key)
        {
            // A null or empty key returns null before the list is searched.
            if(string.IsNullOrEmpty(key)){
                return null;
            }
            // Returns null when no entry matches; SingleOrDefault throws if two entries share the
            // key.
            return list.SingleOrDefault(x => x.key == key);
        }

    }

    [Serializable]
    public class HelpSoundDmEntity
    {

        public string key;
        public string file;

    }
}
