/*
 * Holds the parsed scene hierarchy: the root SceneGroupDm built from the XML node and a flat list
 * of every scene in it. Scenes are looked up by key and groups by name, with shortcuts for the lms
 * and games groups. GetNextScreenDm and GetPrevScreenDm work out navigation order from explicit
 * params or, where those are absent, from sibling order in the tree.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.App.EvneMex.Entities.GroupParams;
using Assets.Scripts.Common.Extensions;
using Assets.Scripts.Common.Log;
using UnityEngine;

namespace App.EvneMex
{
    public class SceneTreeDm
    {
        public SceneGroupDm root { get; private set; }
        public List<SceneResDm> sceneList;
        public SceneTreeDm(System.Xml.XmlNode node)
        {
            // Called before any group is built from the XML.
            CgGuardedParamInitializer.Init();
            root = new SceneGroupDm(node, null);
            sceneList = new List<SceneResDm>();
            // The list is the flattened result of the root group and replaces the empty one just
            // created.
            sceneList= this.root.GetAllSceneDm();
        }

        void CheckSceneNames()
        {
            foreach (var nod in this.sceneList)
            {
                var hasSameKey = this.sceneList.Where(x => x.key == nod.key).Count();
                if (hasSameKey > 1)
                {
                    UnityEngine.Debug.LogError($"hata  : {nod.key} - {nod.parent.name}");
                }
            }
        }

        /// <summary>
        /// Matches on key, not on scene name. A missing or duplicated key is logged as an error,
        /// and the first match, or null, is returned.
        /// </summary>
        internal SceneResDm GetSceneDm(string sceneKey)
        {
            var list = this.sceneList.Where(x => x.key == sceneKey).ToList();
            if (list.Count == 0)
            {
                RallarexLogger.Error(sceneKey + " isimli scene res.xml de kayıtlı değil");
            }
            else if (list.Count > 1)
            {
                RallarexLogger.Error(sceneKey + " isimli scene res.xml de "+ list.Count+" kez tanımlanmıs " );
            }

            return list.FirstOrDefault();
        }

        public SceneGroupDm GetGroupDm(string groupName)
        {
            return root.GetGroup(groupName);
        }
        
        public List<SceneGroupDm> GetAllLmsGroups()
        {
            return GetGroupDm("lms").childGroups;
        }
        
        public SceneGroupDm GetLmsGroup(string lmsName)
        {
            return GetGroupDm("lms").GetGroup(lmsName);
        }

        
        /// <summary>
        /// The games variants return null when no games group exists.
        /// </summary>
        public List<SceneGroupDm> GetAllGameGroups()
        {
            var games =  GetGroupDm("games");
            return games?.childGroups;
        }

        public SceneGroupDm GetGameGroup(string gameName)
        {
            var games = GetGroupDm("games");
            return games?.GetGroup(gameName);
        }

        /// <summary>
        /// The next scene is chosen in this order. First comes an explicit next key from the
        /// scene's params, then the next scene in the same group. After that comes the first scene
        /// of the parent's next sibling group or, when that group has no direct scenes, the first
        /// scene of its first child group. The result is null when the scene has no parent or the
        /// parent has no next sibling.
        /// </summary>
        public SceneResDm GetNextScreenDm(SceneResDm sceneDm)
        {
            SceneResDm nextScene= null;

            string nextKey = sceneDm.sceneParams.GetNextSceneKey();
            if (!string.IsNullOrEmpty(nextKey))
            {
                nextScene = GetSceneDm(nextKey);
            }
            else 
            {
                var next = sceneDm.GetNextSibling();
                if (next != null)
                {
                    nextScene = next;
                }
                else
                {
                    if (sceneDm.parent == null)
                    {
                        return null;
                    }

                    var nextParent = sceneDm.parent.GetNextSibling();
                    if (nextParent != null)
                    {
                        if (nextParent.sceneList != null && nextParent.sceneList.Count != 0)
                        {
                            nextScene = nextParent.sceneList.First();
                        }
                        else
                        {
                            nextScene = nextParent.childGroups.First().sceneList.First();
                        }
                    }
                }
            }

            return nextScene;
        }
        
        
        
        /// <summary>
        /// Mirror of GetNextScreenDm. It tries an explicit prev key first, then the previous
        /// sibling. Failing those, it takes the last scene of the parent's previous group, or of
        /// that group's last child group.
        /// </summary>
        public SceneResDm GetPrevScreenDm(SceneResDm sceneDm)
        {
            SceneResDm prevScene= null;

            string prevKey = sceneDm.sceneParams.GetPrevSceneKey();
            if (!string.IsNullOrEmpty(prevKey))
            {
                prevScene = GetSceneDm(prevKey);
            }
            else 
            {
                var prev = sceneDm.GetPrevSibling();
                if (prev != null)
                {
                    prevScene = prev;
                }
                else
                {
                    if (sceneDm.parent == null)
                    {
                        return null;
                    }

                    var prevParent = sceneDm.parent.GetPrevSibling();
                    if (prevParent != null)
                    {
                        if (prevParent.sceneList != null && prevParent.sceneList.Count != 0)
                        {
                            prevScene = prevParent.sceneList.Last();
                        }
                        else
                        {
                            prevScene = prevParent.childGroups.Last().sceneList.Last();
                        }
                    }
                }
            }

            return prevScene;
        }

        public void Destroy()
        {
            // The root is destroyed only when the scene list exists; the list is cleared first.
            if(this.sceneList != null)
            {
                this.sceneList.Clear();
                this.root.Destroy();
            }
        }
    }
}
