/*
 * Chapter settings that add file references to the base prop handling. Parse first fills
 * properties and dynamic values through the base. It then maps each "file" element's key to a
 * bundle name and file name pair. The getters look those pairs up by fixed keys and return null
 * when a key is absent.
 */
using System.Collections.Generic;
using System.Xml;
using Assets.Scripts.App.EvneMex.Entities;
using UnityEngine;

namespace App.EvneMex
{
    public class LmsChapterParams : GroupParamsBase
    {
        public bool intro { get; set; }
        public bool locked { get; set; }
        public string iconFile { get; set; }

        public Dictionary<string, BundleFileNamePair> fileList;

        public LmsChapterParams()
        {
            this.intro = false;
        }

        public override void Parse(XmlNode node)
        {
            base.Parse(node);

            // Rebuilt on every Parse; a later file element with the same key replaces an earlier
            // one. The getters need Parse to have run, since fileList is null before that.
            this.fileList = new Dictionary<string, BundleFileNamePair>();

            var files = node.SelectNodes("file");

            var count = files.Count;


            for (int i = 0; i < count; i++)
            {
                var file = files[i];

                BundleFileNamePair bf = new BundleFileNamePair();
                // key, bundle and name must all be present: for a missing attribute the indexer
                // returns null and reading Value throws.
                var key = ((XmlNode) file.Attributes["key"]).Value;
                bf.bundleName = ((XmlNode) file.Attributes["bundle"]).Value;
                bf.name = ((XmlNode) file.Attributes["name"]).Value;

                fileList[key] = bf;
            }
        }

        public BundleFileNamePair? GetSubtitleFile()
        {
            return GetBundleFileNamePair("subtitleFile");
        }

        public BundleFileNamePair? GetSoundFile()
        {
            return GetBundleFileNamePair("soundFile");
        }

        public BundleFileNamePair? GetIconFile()
        {
            return GetBundleFileNamePair("iconFile");
        }

        public BundleFileNamePair? GetBundleFileNamePair(string key)
        {
            bool v = this.fileList.TryGetValue(key, out var val);

            if (v)
            {
                return val;
            }
            else
            {
                return null;
            }
        }
    }
}
