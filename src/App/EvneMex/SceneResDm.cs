/*
 * Describes one scene entry from the resource XML: its key, the Unity scene name, the group it
 * sits in, its params and the names of the bundles it needs. The XML constructor merges the
 * scene's own requirements with its parent group's, with PC-only ones and with the bundles named
 * in the params' file list. InitSceneBundlesDm later resolves those names to BundleResDm records
 * through ResManager. The lookup methods, by bundle name, file name or tag, then search that list
 * and its direct dependencies. Sibling and ancestor helpers walk the parent group so callers can
 * move through the scene tree.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Assets.Scripts.App.EvneMex.Entities.GroupParams;
using Assets.Scripts.Common.Extensions;
using Common.Extensions;
using UnityEngine;
namespace App.EvneMex
{
    public class SceneResDm
    {
        public string key { get; private set; }
        public string name { get; private set; }
        public SceneGroupDm parent { get; private set; }
        public List<string> reqNames { get; private set; }
        public SceneParams sceneParams { get; private set; }

        /// <summary>
        /// Set by InitSceneBundlesDm so the bundle list is resolved only once.
        /// </summary>
        internal bool hasBundleDmInit = false;
        public List<BundleResDm> reqBundles;

        public void SetName(string val)
        {
            name = val;
        }

        public SceneResDm(String key, String name, SceneGroupDm parent)
        {
            // Scenes built this way start with empty params and no required names.
            initializeBefore = false;
            this.key = key;
            this.name = name;
            this.parent = parent;
            this.sceneParams = new SceneParams();
        }

        bool initializeBefore;
        /// <summary>
        /// Runs once per instance; on PC it may replace name with the pc_assigment param. If name
        /// differs from key, name is used as the key of another scene whose params are read;
        /// otherwise this scene's own params are used. Example: key intro, name intro_b, and scene
        /// intro_b has pc_assigment intro_pc, so name becomes intro_pc.
        /// </summary>
        public void PrepareDm()
        {
            if (initializeBefore)
            {
                return;
            }
            // The flag is set before the platform check, so on other platforms the method also
            // returns at once from the second call on.
            initializeBefore = true;
            if (!Dm.AlcConfig.isPc)
            {
                return;
            }
            SceneResDm sceneDm = null;
            if (!string.Equals(name,key))
            {
                sceneDm = ResManager.ins.dm.sceneTree.GetSceneDm(name);
            }
            else
            {
                sceneDm = this;
            }
            if (sceneDm  ==  null)
            {
                return;
            }
            if (sceneDm.sceneParams  ==  null)
            {
                return;
            }
            var newName = sceneDm.sceneParams.GetStringValue("pc_assigment");
            if (!String.IsNullOrEmpty(newName))
            {
                this.name = newName;
            }
        }
 
        
        public SceneResDm(XmlNode node, SceneGroupDm parent)
        {
            this.parent = parent;
            key = node.Attributes["key"].Value;
            name = node.Attributes["name"].ValueNN(key);
            // require holds a comma-separated list of bundle names.
            String require = node.Attributes["require"].ValueNN();
            
            var paramNode = node.SelectSingleNode("params");
            if(paramNode != null)
            {
                sceneParams = new SceneParams(paramNode);
            }

            var parentRequire = new List<string>();
            if (parent != null && parent.requireNames != null)
            {
                parentRequire = parent.requireNames;
            }

            if(!String.IsNullOrEmpty(require))
            {
                // The whole string is lower-cased, split on commas and trimmed, and the parent's
                // names follow the scene's own. Example: require " A, b " with parent names [c]
                // gives [a, b, c].
                var refList = require.ToLower().Split(',').Select(x => x.Trim()).ToList();

                this.reqNames = refList.Concat(parentRequire).ToList();
            }
            else
            {
                // With no list of its own, the scene still inherits the parent's names, copied
                // into a new list.
                this.reqNames = new List<string>().Concat(parentRequire).ToList();
            }

            if (sceneParams != null)
            {
                if (App.Dm.AlcConfig.isPc)
                {
                    var pcNames =  sceneParams.GetStringArray("pc_require");
                    if (pcNames != null)
                    {
                        // pc_require names are appended only on PC, lower-cased and trimmed like
                        // require.
                        this.reqNames = this.reqNames.Concat(pcNames.Select(x => x.ToLower().Trim())).ToList();
                    }
                }


                if (sceneParams.fileList != null)
                {
                    foreach (var pair in sceneParams.fileList)
                    {
                        var bundleName = pair.Value.bundleName;
                        // Bundles referenced by the file list are added when absent, so their
                        // assets can be resolved; these names are not lower-cased.
                        if (!this.reqNames.Contains(bundleName))
                        {
                            this.reqNames.Add(bundleName);
                            
                            UnityEngine.Debug.Log(bundleName + " listede yoktu ekleniyor ................... eklenen : " + key);
                        }
                    }
                }
            }
            
           
        }
        
        /// <summary>
        /// Matches the lower-cased name against reqBundles, which InitSceneBundlesDm fills. A
        /// missing bundle is logged and null is returned. SingleOrDefault throws if two entries
        /// share the key.
        /// </summary>
        public BundleResDm GetBundle(string bundleName)
        {
            var id = bundleName.ToLower();
            var result = this.reqBundles.SingleOrDefault(x => x.key == id);
            if (result == null)
            {
                Debug.LogError(bundleName + "  isimli bundle yüklü değil");
            }
            return result;
        }
        
        
        /// <summary>
        /// Looks up the key in the params' file list and loads that pair's asset name from the
        /// pair's bundle.
        /// </summary>
        public T LoadPairAsset<T>(string key) where T:UnityEngine.Object
        {
            var pair = this.sceneParams.fileList[key];
            var bundle = this.GetBundle(pair.bundleName);
            var result = bundle.LoadAsset<T>(pair.name);
            return result;
        }

        public T LoadAsset<T>(string _name) where T : UnityEngine.Object
        {
            var bundle = GetFileBundle(_name);
            var result = bundle.LoadAsset<T>(_name);
            return result;
        }
        
        /// <summary>
        /// Returns the first bundle, in GetAllBundleDm order, whose file list has an entry with
        /// exactly this name, or null when none does.
        /// </summary>
        public BundleResDm GetFileBundle(String fileName)
        {
            foreach (var dm in GetAllBundleDm())
            {
                if (dm.fileList == null)
                {
                    continue;
                }
                var item = dm.fileList.SingleOrDefault(x => x.Name == fileName);
                if (item == null)
                {
                    continue;
                }
                return dm;
            }
            return null;
        }

        private List<BundleResDm> allBundles;
        /// <summary>
        /// Builds the list once and caches it: each required bundle followed by its direct
        /// dependencies, skipping any already present. Only one level of reqList is followed.
        /// Example: reqBundles [A, B], with A needing C and B needing C, gives [A, C, B]. If this
        /// runs before reqBundles is set, it caches an empty list that later calls keep returning.
        /// </summary>
        public List<BundleResDm> GetAllBundleDm()
        {
            if (this.allBundles != null)
            {
                return this.allBundles;
            }
            var all = new List<BundleResDm>();
             
            if (this.reqBundles != null)
            {
                foreach (var l1 in this.reqBundles)
                {
                    if (all.Contains(l1))
                    {
                        // A required bundle listed twice is logged and kept once.
                        UnityEngine.Debug.LogError(l1.name + " adlı bundle quede var ..");
                    }
                    else
                    {
                        all.Add(l1);
                    }

                    if (l1.reqList != null)
                    {
                        foreach (var l2 in l1.reqList)
                        {
                            if (!all.Contains(l2))
                            {
                                all.Add(l2);
                            }
                        }
                    }
                }
            }
            this.allBundles = all;
            return all;
        }
        
        public BundleResDm GetBundleByTag(String tagName)
        {
            var selected =
                this.GetAllBundleDm().Where(x => x.tags != null && x.tags.Contains(tagName))
                .ToList();
            if (selected.Count() == 0)
            {
                UnityEngine.Debug.LogError(tagName + " tag adınd a bundle bulunamadı");
                return null;
            }

            // When several bundles carry the tag, one of them is picked at random on each call.
            if (selected.Count > 1)
            {
                return selected.PickRandom();
            }
            var target = selected.First();
            return target;
        }
        
        public List<BundleResDm> GetBundlesByTag(String tagName)
        {
            return 
                GetAllBundleDm().Where(x => x.tags!=null && x.tags.Contains(tagName))
                .ToList();
        }

        /// <summary>
        /// Scenes without params or without a type param count as Default; otherwise the type
        /// string is parsed into the enum.
        /// </summary>
        public Dm.SceneType GetSceneType()
        {
            if (this.sceneParams == null)
            {
                return Dm.SceneType.Default;
            }

            var value = this.sceneParams.GetStringValue("type");
            if (String.IsNullOrEmpty(value))
            {
                return Dm.SceneType.Default;
            }

            return value.ParseEnum<Dm.SceneType>();
        }


        /// <summary>
        /// The search starts at the parent group, not at this scene, and climbs to the root; it
        /// returns null when no group matches.
        /// </summary>
        public SceneGroupDm FindAncestor(Func<SceneGroupDm, bool> condition)
        {
            var tmp = this.parent;
            while (tmp != null)
            {
                if (condition(tmp))
                {
                    return tmp;
                }
                tmp = tmp.parent;
            }

            return null;
        }
 
        public SceneResDm GetNextSibling()
        {
            // Requires a parent group, whose scene list gives the order.
            var list = parent.sceneList;
            int currentIndex = list.IndexOf(this);
            var nextIndex = currentIndex+1;
            // IndexOf gives -1 when this scene is not in the list, which makes nextIndex 0, so
            // that case returns null just as the last scene does.
            if ( nextIndex == 0 || nextIndex >= list.Count) return null;
            
            return list[nextIndex];
        }
        
        public SceneResDm GetPrevSibling()
        {
            var list = parent.sceneList;
            int currentIndex = list.IndexOf(this);
            var prevIndex = currentIndex-1;
            // Covers both the first scene and a scene missing from the list (index -1).
            if (prevIndex < 0) 
                return null;
            
            return list[prevIndex];
        }

        public void InitSceneBundlesDm()
        {
            if (this.hasBundleDmInit)
            {
                return;
            }

            this.hasBundleDmInit = true;

            if (this.reqNames==null)
            {
                return;
            }

            this.reqBundles = new List<BundleResDm>();
            // Each name is matched to a bundle key in the global bundle list, and reqNames order
            // is kept.
            foreach (var reqName in this.reqNames)
            {
                var dm =
                    ResManager.ins.dm.bundleList.SingleOrDefault(x => x.key == reqName);
                
                
                this.reqBundles.Add(dm);
            }
        }
        
        

        public bool NeedsBundleDownload()
        {
            
            // Returns true as soon as any required bundle is flagged for download; a null or empty
            // list gives false.
            if (this.reqBundles != null && this.reqBundles.Count > 0)
            {
                foreach (var bundle in this.reqBundles)
                {
                    if (bundle.needDownload)
                    {
                        return true;
                    }
                }
                return false;
            }
            return false;
        }
        
        public void Destroy()
        {
            // Also clears the cached GetAllBundleDm result.
            this.reqBundles = null;
            allBundles = null;
            parent = null;
            reqNames = null;
            sceneParams = null; 
        }
    }
}
