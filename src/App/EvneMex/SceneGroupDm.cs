/*
 * Builds a tree of scene groups from nested XML "group" elements and answers navigation and search
 * questions about it. The XML constructor reads a group's attributes and merges its requirement
 * names with its parent's. It creates SceneResDm objects for "scene" children and recurses for
 * child groups. It then parses a params block whose class depends on the group type.
 * GetAllSceneDm, GetGroup and FindSceneChild walk depth first through childGroups.
 * GroupEnterAction and GroupExitAction track an active flag so onEnter and onExit fire once per
 * change, and Destroy breaks the tree apart recursively.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using App.Dm;
using Assets.Scripts.App.EvneMex.Entities.GroupParams;
using Assets.Scripts.Common.Extensions;
using UnityEngine;

namespace App.EvneMex
{
    public class SceneGroupDm : BaseResDm
    {
        /// <summary>
        /// Both events start with an empty handler, so Invoke works without subscribers.
        /// </summary>
        public event Action<SceneGroupDm> onEnter = (a) => { };

        public event Action<SceneGroupDm> onExit = (a) => { };

        public string name { get; private set; }

        public GroupType type { get; private set; }

        public SceneGroupDm parent { get; private set; }

        public string dir { get; private set; }

        public string title { get; private set; }

        public string icon { get; private set; }

        public List<SceneGroupDm> childGroups { get; private set; }

        public SGGuardedParams guardedParams { get; private set; }

        public List<SceneResDm> sceneList { get; private set; }
        public List<string> requireNames { get; private set; }

        public GroupParamsBase groupParams;

        /// <summary>
        /// Set by GroupEnterAction and cleared by GroupExitAction.
        /// </summary>
        private bool active;

        /// <summary>
        /// Builds a standalone group with an empty scene list; childGroups, parent and requireNames
        /// stay null.
        /// </summary>
        public SceneGroupDm(string name, GroupType type, string title = "")
        {
            this.name = name;
            this.type = type;
            this.title = title;
            this.sceneList = new List<SceneResDm>();
        }

        public SceneGroupDm(System.Xml.XmlNode node, SceneGroupDm parent = null)
        {
            #region prefix

            if (node == null)
            {
                Debug.Log("node null");
            }

            this.parent = parent;

            name = node.Attributes["name"].ValueNN();

            var typeStr = node.Attributes["type"].ValueNN();

            // A missing or empty type attribute means Root.
            if (string.IsNullOrEmpty(typeStr))
            {
                typeStr = GroupType.Root.ToString();
            }

            type = typeStr.ParseEnum<GroupType>();
            icon = node.Attributes["icon"].ValueNN();

            // Titles go through LangDm.ins.Rpl, so LangDm.ins must exist before groups are loaded.
            title = LangDm.ins.Rpl(node.Attributes["title"].ValueNN());


            dir = node.Attributes["dir"].ValueNN();

            // Requirement names must be set before the child groups below are built, because each
            // child reads parent.requireNames.
            List<string> pNames = new List<string>();
            if (parent != null && parent.requireNames != null)
            {
                pNames = parent.requireNames;
            }

            var requireKey = node.Attributes["require"].ValueNN();
            if (!string.IsNullOrEmpty(requireKey))
            {
                requireKey = requireKey.ToLower();

                // Own names are lower-cased, split on commas and trimmed, then the parent's are
                // appended. Example: require "Audio, Net" with parent names ["login"] gives
                // ["audio", "net", "login"].
                var lst = requireKey.Split(',').Select(x => x.Trim()).ToList();


                requireNames = lst.Concat(pNames).ToList();
            }
            else
            {
                // With no own names this is a new list holding the parent's, so adding to it
                // leaves the parent's list unchanged.
                requireNames = pNames.Concat(new List<string>()).ToList();
            }

            #endregion

            var sceneNodes = node.SelectNodes("scene");
            var groupNodes = node.SelectNodes("group");

            if (sceneNodes != null && sceneNodes.Count > 0)
            {
                // sceneList stays null when the XML has no scene elements, unlike with the other
                // constructor.
                sceneList = new List<SceneResDm>();
                for (int i = 0; i < sceneNodes.Count; i++)
                {
                    var sceneResDm = new SceneResDm(sceneNodes[i], this);
                    sceneList.Add(sceneResDm);
                }
            }

            if (groupNodes != null && groupNodes.Count > 0)
            {
                childGroups = new List<SceneGroupDm>();
                for (int i = 0; i < groupNodes.Count; i++)
                {
                    var groupResDm = new SceneGroupDm(groupNodes[i], this);
                    childGroups.Add(groupResDm);
                }
            }


            // INITIALIZATION 

            var paramsNode = node.SelectSingleNode("params");

            // Only Chapter, Book and Game groups get a params object; other types keep groupParams
            // null even with a params block.
            if (paramsNode != null && paramsNode.Name == "params")
            {
                if (type == GroupType.Chapter)
                {
                    var chapterParams = new LmsChapterParams();
                    chapterParams.Parse(paramsNode);
                    this.groupParams = chapterParams;
                }
                else if (type == GroupType.Book)
                {
                    var bookParams = new LmsBookParams();
                    bookParams.Parse(paramsNode);
                    this.groupParams = bookParams;
                }
                else if (type == GroupType.Game)
                {
                    var gameParams = new GameParams();
                    gameParams.Parse(paramsNode);
                    this.groupParams = gameParams;
                }
            }

            if (parent == null)
            {
                // The top group is named "root" whatever its name attribute says, so
                // GetGroup("root") finds it.
                name = "root";
            }


            if (type == GroupType.Game || type == GroupType.Book)
            {
                // Runs last, after the child groups and groupParams are set.
                CgGuardedParamInitializer.SetParams(this);
            }
        }

        /// <summary>
        /// IndexOf gives -1 when this group is not in its parent's list, which becomes 0 here and
        /// returns null. Example: for siblings [A, B, C], B gives C and C gives null. Requires a
        /// parent.
        /// </summary>
        public SceneGroupDm GetNextSibling()
        {
            var siblings = this.parent.childGroups;

            var idx = siblings.IndexOf(this) + 1;

            if (idx == 0 || idx >= siblings.Count)
            {
                return null;
            }

            var nextGroup = siblings[idx];

            return nextGroup;
        }
      
        
        /// <summary>
        /// From the first sibling the index is -1, and from a group not in the list it is -2; both
        /// return null.
        /// </summary>
        public SceneGroupDm GetPrevSibling()
        {
            var siblings = this.parent.childGroups;

            var idx = siblings.IndexOf(this) - 1;

            if (idx < 0)
            {
                return null;
            }

            var nextGroup = siblings[idx];

            return nextGroup;
        }

        /// <summary>
        /// Direct cast: throws InvalidCastException when the stored params are of another type, and
        /// returns null when none were parsed.
        /// </summary>
        public T GetParams<T>() where T : GroupParamsBase
        {
            return (T) groupParams;
        }

        /// <summary>
        /// This group's scenes come first, then each child group's full list in child order, so
        /// scenes come out depth first.
        /// </summary>
        public List<SceneResDm> GetAllSceneDm()
        {
            var list = new List<SceneResDm>();
            if (this.sceneList != null)
            {
                list = list.Concat(sceneList).ToList();
            }

            if (this.childGroups != null)
            {
                foreach (var cg in this.childGroups)
                {
                    list = list.Concat(cg.GetAllSceneDm()).ToList();
                }
            }

            return list;
        }

        /// <summary>
        /// Direct children come first, then each child's descendants in turn; the group itself is
        /// left out. Example: children A and B, with A holding A1, give [A, B, A1].
        /// </summary>
        public List<SceneGroupDm> GetAllChildGroupsDm()
        {
            var list = new List<SceneGroupDm>();

            if (childGroups != null)
            {
                list = list.Concat(childGroups).ToList();
            }

            if (childGroups != null)
            {
                foreach (var childGroup in childGroups)
                {
                    list = list.Concat(childGroup.GetAllChildGroupsDm()).ToList();
                }
            }

            return list;
        }


        /// <summary>
        /// Same order as the unfiltered version. The filter only decides which groups are added,
        /// and recursion still goes into children of every type, so a match under a non-matching
        /// group is found.
        /// </summary>
        public List<SceneGroupDm> GetAllChildGroupsDm(GroupType groupType)
        {
            var list = new List<SceneGroupDm>();

            if (childGroups != null)
            {
                var cs = childGroups.Where(x => x.type == groupType);

                list = list.Concat(cs).ToList();
            }

            if (childGroups != null)
            {
                foreach (var childGroup in childGroups)
                {
                    list = list.Concat(childGroup.GetAllChildGroupsDm(groupType)).ToList();
                }
            }

            return list;
        }

        /// <summary>
        /// Depth first, checking this group before its children; the first match wins when names
        /// repeat.
        /// </summary>
        public SceneGroupDm GetGroup(string groupName)
        {
            if (name == groupName)
            {
                return this;
            }

            if (childGroups != null)
            {
                foreach (var childGroup in childGroups)
                {
                    var res = childGroup.GetGroup(groupName);
                    if (res != null)
                    {
                        return res;
                    }
                }
            }

            return null;
        }

        public SceneResDm FindSceneChild(string childKey, bool recursive = false)
        {
            if (sceneList != null)
            {
                // SingleOrDefault throws InvalidOperationException if two scenes in this list
                // share the key.
                var sceneDm = sceneList.SingleOrDefault(x => x.key == childKey);
                if (sceneDm != null)
                {
                    return sceneDm;
                }
            }


            // Own scenes are checked before any child group, and child groups are searched only
            // when recursive is true.
            if (recursive && childGroups != null)
            {
                foreach (var childGroup in childGroups)
                {
                    var res = childGroup.FindSceneChild(childKey, recursive);

                    if (res != null)
                    {
                        return res;
                    }
                }
            }


            return null;
        }

        /// <summary>
        /// The active flag makes repeat calls do nothing: onEnter fires only on the change from
        /// inactive to active.
        /// </summary>
        public void GroupEnterAction()
        {
            if (!active)
            {
                this.active = true;
                onEnter.Invoke(this);
            }
        }

        public void GroupExitAction()
        {
            if (active)
            {
                this.active = false;
                onExit.Invoke(this);
            }
        }

        public void SetGuardedParams(SGGuardedParams val)
        {
            this.guardedParams = val;
        }

        /// <summary>
        /// Children and scenes are destroyed before their lists are cleared; then the links to the
        /// parent, the requirement names and the params are dropped.
        /// </summary>
        public void Destroy()
        {
            this.guardedParams = null;
            this.onEnter = null;
            this.onEnter = null;

            if (this.childGroups != null)
            {
                foreach (var childGroup in childGroups)
                {
                    childGroup.Destroy();
                }

                this.childGroups.Clear();
                this.childGroups = null;
            }

            if (this.sceneList != null)
            {
                foreach (var sceneDm in sceneList)
                {
                    sceneDm.Destroy();
                }

                this.sceneList.Clear();
                this.sceneList = null;
            }

            this.parent = null;

            requireNames = null;

            groupParams = null;
        }
    }
}
