/*
 * Reads the file child nodes into a dictionary of name and bundle pairs. Each pair is keyed by the
 * node's key attribute, or by its name when the key is missing or empty.
 */
using System.Collections.Generic;
using Assets.Scripts.Common.Extensions;
using UnityEngine;
using System.Xml;

namespace App.EvneMex.Helpers
{
    public class SceneResParamsHelper
    {
        public static Dictionary<string, BundleFileNamePair> CreateFileNamePair(XmlNode node)
        {
            var nodeList = node.SelectNodes("file");
            int count = nodeList.Count;
            if (count == 0)
            {
                // Returns null rather than an empty dictionary, so callers must check for null.
                return null;
            }

            var dic = new Dictionary<string, BundleFileNamePair>();
            for (int i = 0; i < count; i++)
            {
                var xNode = nodeList[i];
                BundleFileNamePair pair = default(BundleFileNamePair);
                pair.name = xNode.Attributes["name"].Value.Trim();

                var keyValue = xNode.Attributes["key"].ValueNN();
                if (string.IsNullOrEmpty(keyValue)) keyValue = pair.name;

                if (string.IsNullOrEmpty(pair.name))
                {
                    Debug.LogError("pair ismi bos olamaz");
                }

                // Bundle names are lowercased and trimmed, so bundle="Common " stores "common". An
                // empty name or bundle is only logged, and the pair is still stored.
                pair.bundleName = xNode.Attributes["bundle"].Value.ToLower().Trim();
                if (string.IsNullOrEmpty(pair.bundleName))
                {
                    Debug.LogError("bundle ismi bos olamaz : " + keyValue);
                }

                // A repeated key overwrites the earlier pair, so the last node wins.
                dic[keyValue] = pair;
            }

            return dic;
        }
    }
}
