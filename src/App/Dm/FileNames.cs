/*
 * Holds resource XML name constants and a helper that adds the current language suffix to a file
 * name.
 */
using System;
using UnityEngine;

namespace App.Dm
{
    public class FileNames
    {
        #region  RESS FİLE LOCATİON
        public const string RS_XML_PARAM = "RsParam";
        public const string RS_XML_BUNDLE = "RsBundle";
        public const string RS_XML_SCENE = "RsScene";
        public const string RS_XML_FILE = "RsFile";
        public const string RS_XML_PATH = "RsPath";
        public const string RS_XML_MAP = "rsMap";
        public const string RS_XML_PARAMS = "RsPrms";



        #endregion

        /// <summary>
        /// Puts an underscore and LangDm.ins.lang before the extension; with lang uz, intro.xml
        /// becomes intro_uz.xml and intro becomes intro_uz. Only the first two dot-separated parts
        /// are kept, so a.b.c becomes a_uz.b.
        /// </summary>
        public static string GetLangExtFile(string fileName) {
            if (fileName.IndexOf('.') > -1) {
                var sps = fileName.Split('.');
                return sps[0]+"_"+LangDm.ins.lang+"."+sps[1];
            }
            return fileName + "_"+LangDm.ins.lang;
        }
    }
}
