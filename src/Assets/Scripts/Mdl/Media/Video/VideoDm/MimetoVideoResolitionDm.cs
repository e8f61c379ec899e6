/*
 * Maps each VideoQuality to the name used as both its folder and URL segment, and parses
 * per-quality byte sizes from an XML node's children.
 */
using Assets.Scripts.Common.Utils;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

namespace Assets.Scripts.Mdl.Media.Video.VideoDm
{
    public class MimetoVideoResolitionDm
    {
        /// <summary>
        /// Its values, lowercased, name the local folders; they are also matched case-insensitively
        /// against URL segments and swapped by GetServerPath. Its keys set which "size_" keys are
        /// read.
        /// </summary>
        public static readonly Dictionary<VideoQuality, string> map = new Dictionary<VideoQuality, string>()
            {
                {VideoQuality.Low,"RALLAREX4_360p"},
                {VideoQuality.Normal,"RALLAREX4_480p"},
                {VideoQuality.High,"RALLAREX4_720p"},
                {VideoQuality.HD,"RALLAREX4_1080p"},
            };

        /// <summary>
        /// Example: a child with key="size_high" and text "1048576" maps High to 1048576;
        /// unparsable text stores 0, and a missing child adds no entry.
        /// </summary>
        public static Dictionary<VideoQuality, long> GetVideoSizeMapDic(XmlNode node)
        {
            var resolutionMap = new Dictionary<VideoQuality, long>();
            XmlNodeList nodeList = node.ChildNodes;
            foreach (KeyValuePair<VideoQuality, string> item in MimetoVideoResolitionDm.map)
            {
                var key = "size_" + item.Key.ToString().ToLower();
                XmlNode namedNode = GetChildElementByAtrribute(nodeList, "key", key);
                if (namedNode != null)
                {
                    var sizeText = namedNode.InnerText;
                    long size = 0;
                    long.TryParse(sizeText, out size);
                    resolutionMap[item.Key] = size;
                }
            }
            return resolutionMap;
        }

        /// <summary>
        /// Returns the first matching child or null; children without attributes, such as text
        /// nodes, are skipped.
        /// </summary>
        static XmlNode GetChildElementByAtrribute(XmlNodeList xmlList, string key, string value)
        {
            for (int i = 0; i < xmlList.Count; i++)
            {
                XmlNode item = xmlList[i];
                if (item.Attributes != null && item.Attributes[key] != null && item.Attributes[key].Value == value)
                {
                    return item;
                }
            }
            return null;
        }
    }
}
