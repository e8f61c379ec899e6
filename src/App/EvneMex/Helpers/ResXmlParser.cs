/*
 * Turns a loaded resource XML into a ResDm that holds the bundle list and the scene tree.
 * CreateResDm first fills the static folderMap from RsPath/folders. It then reads RsBundle,
 * expanding bundle names and root paths through NormalizePathString, and finally builds the scene
 * tree from RsScene. folderMap is static and rebuilt on each CreateResDm call, so
 * NormalizePathString resolves keys only after that call has filled it. Bundle dependencies are
 * linked in a second pass, once every bundle exists.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using App.Dm;
using Assets.Scripts.Common.Extensions;
using Assets.Scripts.Common.Xml;
using UnityEngine;

namespace App.EvneMex.Helpers
{
    public class ResXmlParser
    {
        /// <summary>
        /// Maps folder keys to paths; it is read by the static NormalizePathString and replaced
        /// whole on each parse.
        /// </summary>
        public static Dictionary<string, string> folderMap;


        public ResDm CreateResDm(ResXmlLoadResult rawModel)
        {
            folderMap = new Dictionary<string, string>();

            var dm = new ResDm();
            var loader = rawModel.loader;
            var pathNode = loader.GetChildXmlNode("RsPath");
            var foldersNode = pathNode.SelectSingleNode("folders");

            // Must run before CreateBundleList, which expands placeholders in bundle names through
            // folderMap.
            InitFoldersMap(foldersNode);

            var bundleNode = loader.GetChildXmlNode("RsBundle");
            var verStr = bundleNode.Attributes["version"].Value;
            // The bundle version goes into a static field, not onto the returned ResDm.
            BundleResManager.bundleVersion = verStr;
            var bundleList = CreateBundleList(bundleNode);
            dm.bundleList = bundleList;

            var sceneTree = CreateSceneTree(loader.GetChildXmlNode("RsScene"));
            dm.sceneTree = sceneTree;


            return dm;
        }

        /// <summary>
        /// A folder value may reference an earlier folder through one {key} placeholder: "root" =
        /// "Data" and "img" = "{root}/Images" stores "Data/Images". A key that no earlier folder
        /// node defines makes the indexer throw KeyNotFoundException, and a repeated key overwrites
        /// the earlier value.
        /// </summary>
        void InitFoldersMap(XmlNode foldersNode)
        {
            var sNodes = foldersNode.SelectNodes("folder");
            for (var i = 0; i < sNodes.Count; i++)
            {
                var node = sNodes[i];
                var key = node.Attributes["key"].Value.Trim();
                var value = node.InnerText.Trim();
                if (value.Contains("{"))
                {
                    var fI = value.IndexOf("{");
                    var lI = value.IndexOf("}");
                    var orgKey = value.Substring(fI + 1, lI - fI - 1);
                    var ovrVal = folderMap[orgKey];
                    value = value.Replace("{" + orgKey + "}", ovrVal);
                }

                folderMap[key] = value;
            }
        }

        /// <summary>
        /// Replaces only the first {key} in the path. An unknown key is logged and the path comes
        /// back unchanged, and a path without braces is returned as is.
        /// </summary>
        public static string NormalizePathString(string path)
        {
            string newPath = path;

            if (newPath.Contains("{"))
            {
                var fI = newPath.IndexOf("{");
                var lI = newPath.IndexOf("}");
                var orgKey = newPath.Substring(fI + 1, lI - fI - 1);

                if (folderMap.TryGetValue(orgKey, out var val))
                {
                    newPath = newPath.Replace("{" + orgKey + "}", val);
                }
                else
                {
                    Debug.LogError(orgKey + " path xml de bulunamadı");
                }
            }

            return newPath;
        }


        SceneTreeDm CreateSceneTree(XmlNode node)
        {
            return new SceneTreeDm(node);
        }


        FolderResDm CreateFolderList(XmlNode node)
        {
            return new FolderResDm(node, 0, "");
        }


        /// <summary>
        /// Builds one BundleResDm per bundle node in document order, then links each bundle's
        /// require names to the built bundles.
        /// </summary>
        public List<BundleResDm> CreateBundleList(XmlNode bundleMainNode)
        {
            var bundleNodeList = bundleMainNode.SelectNodes("bundle");

            var langSuffixList = new[] { "tr", "uz", "en", "ar" };

            var bundleList = new List<BundleResDm>();

            for (int i = 0; i < bundleNodeList.Count; i++)
            {
                var dm = new BundleResDm();
                var node = bundleNodeList[i];

                // Keys are lowercased, and require values are lowercased too, so the suffix,
                // prefix and dependency lookups ignore case.
                var key = node.Attributes["key"].Value.ToLower();
                var name = node.Attributes["name"].Value;
                var crc = uint.Parse(node.Attributes["crc"].ValueNN("0"));
                var tags = node.Attributes["tags"].ValueNN();

                //langugae
                var lang = LangDm.ins.lang;
                // Starts from the current app language and switches to the language a key suffix
                // names, so "intro_en" becomes en while "intro" keeps the current language.
                foreach (var suffix in langSuffixList)
                {
                    if (key.EndsWith("_" + suffix))
                    {
                        lang = suffix.ParseEnum<RallarexLang>();
                    }
                }

                // The pc_ and mobile_ prefixes mark platform-restricted bundles, and a key can set
                // at most one of them.
                var isPcOnly = key.StartsWith("pc_");
                var isMobileOnly = key.StartsWith("mobile_");


                if (!string.IsNullOrEmpty(tags))
                {
                    // Tags are split on commas without trimming, so "a, b" yields "a" and " b".
                    dm.tags = tags.Split(',');
                }


                var version = (uint)node.Attributes["version"].Int32Value(0);
                if (node.Attributes["require"] != null)
                {
                    var reqVal = node.Attributes["require"].Value.ToLower();
                    if (!string.IsNullOrEmpty(reqVal))
                    {
                        // Require names are trimmed here but resolved only after the loop, so a
                        // bundle may require one defined later in the file.
                        var reqList = reqVal.Split(',').Select(x => x.Trim()).ToArray();
                        dm.reqStringList = reqList;
                        dm.reqList = new List<BundleResDm>();
                    }
                }


                dm.key = key;
                dm.name = NormalizePathString(name);
                dm.version = version;
                dm.fileHash = node.Attributes["hash"].ValueNN();
                dm.crc = crc;
                dm.bundleSize = node.Attributes["size"].ULongValue();
                dm.filesRootPath = node.Attributes["root"].ValueNN();
                dm.lang = lang;
                dm.pcOnly = isPcOnly;
                dm.mobileOnly = isMobileOnly;

                if (dm.filesRootPath != null)
                {
                    var normalized = NormalizePathString(dm.filesRootPath);
                    dm.filesRootPath = normalized;
                }


                var fileNodes = node.SelectNodes("file");
                if (fileNodes != null && fileNodes.Count > 0)
                {
                    dm.fileList = new List<BundleFileDm>();
                    for (var j = 0; j < fileNodes.Count; j++)
                    {
                        var fNode = fileNodes[j];
                        var tpStr = fNode.Attributes["type"].Value;
                        var ext = fNode.Attributes["extension"].ValueNN();
                        BundleFileDm fDm = null;

                        // With only a default branch, every type string builds a BundleFileDm from
                        // the node.
                        switch (tpStr)
                        {
                            default:
                                fDm = new BundleFileDm(fNode, tpStr, ext);
                                break;
                        }

                        dm.fileList.Add(fDm);
                    }
                }

                // Called only after every field and the file list have been assigned.
                dm.InitBundleInfo();

                bundleList.Add(dm);
            }

            foreach (var dm in bundleList)
            {
                if (dm.reqStringList != null)
                {
                    foreach (var reqName in dm.reqStringList)
                    {
                        // A name with no matching key adds null to reqList, and two bundles
                        // sharing that key make SingleOrDefault throw InvalidOperationException.
                        var req = bundleList.SingleOrDefault(x => x.key == reqName);
                        dm.reqList.Add(req);
                    }
                }
            }

            return bundleList;
        }
    }
}
